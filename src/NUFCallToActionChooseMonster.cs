/*
 * Moves the pointing finger around a set of buttons. FindCallToAction starts at the first button.
 * Once a PointyFinger is assigned, Update moves it to the next button every MaxTime seconds,
 * wrapping around at the end.
 */
using UnityEngine;

public class NUFCallToActionChooseMonster : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public GameObject[] Buttons;
  /// <summary>
  /// Seconds the finger stays on each button before moving on.
  /// </summary>
  public float MaxTime;
  
  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public int CurrentIndex { get; private set; }
  public float ElapsedTime { get; private set; }
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    if (Buttons.Length > 0)
    {
      CurrentIndex = 0;
      ElapsedTime = 0f;
      return Buttons[CurrentIndex];
    }
    else
    {
      // -1 stops Update from cycling when there are no buttons.
      CurrentIndex = -1;
      return null;
    }
  }
  
  //-----------------------------------------------
  // Private Methods
  //-----------------------------------------------
  private void Update()
  {
    if (PointyFinger != null && CurrentIndex >= 0)
    {
      ElapsedTime += Time.deltaTime;
      
      if (ElapsedTime >= MaxTime)
      {
        // Wraps back to the first button; for example, index 2 of 3 buttons becomes 0.
        CurrentIndex = (CurrentIndex + 1) % Buttons.Length;
        // Subtracting rather than zeroing keeps the leftover time. For example, with MaxTime 2 and
        // ElapsedTime 2.1, 0.1 is carried toward the next switch.
        ElapsedTime -= MaxTime;
        ReparentFinger();
      }
    }
  }
  
  /// <summary>
  /// Places the finger at the button's origin and rotation, then re-parents it under its original
  /// parent while keeping that world pose. Its placement changes but its hierarchy does not.
  /// </summary>
  private void ReparentFinger()
  {
    Transform fingerParent = PointyFinger.transform.parent;
    Transform targetParent = Buttons[CurrentIndex].transform;
    
    PointyFinger.transform.SetParent(targetParent, false);
    PointyFinger.transform.localPosition = Vector3.zero;
    PointyFinger.transform.localRotation = Quaternion.identity;
    
    if (fingerParent != null)
    {
      PointyFinger.transform.SetParent(fingerParent, true);
    }
  }
}
