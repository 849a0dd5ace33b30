/*
 * Forwards a button press to every NUFController on the object tagged UIRoot, optionally after a
 * delay. The controller array is looked up on Awake and again before each Advance while it is
 * still empty, so a root that appears later is still found. A NUFButtonTriggerDelay on the calling
 * object sets the wait, and the delayed path runs as a coroutine on this component.
 */
using UnityEngine;
using System.Collections;

public class NUFButtonTrigger : MonoBehaviour
{
  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public NUFController[] UIFlowControllers { get; set; }

  //-----------------------------------------------
  // Overrides
  //-----------------------------------------------
  private void Awake()
  {
    UpdateUIFlowController();
  }

  //-----------------------------------------------
  // Private Methods
  //-----------------------------------------------
  private void UpdateUIFlowController()
  {
    // Searches only when nothing is cached. Once found, the array is reused even if the root's
    // controllers change.
    if (UIFlowControllers == null || UIFlowControllers.Length == 0)
    {
      GameObject root = GameObject.FindGameObjectWithTag("UIRoot");
      if (root != null)
      {
        UIFlowControllers = root.GetComponents<NUFController>();
      }
    }
  }

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public void Advance(GameObject caller)
  {
    UpdateUIFlowController();

    if (UIFlowControllers != null && UIFlowControllers.Length > 0)
    {
      NUFButtonTriggerDelay triggerDelay = caller.GetComponent<NUFButtonTriggerDelay>();

      // A missing delay component or a delay of exactly zero advances immediately, within this
      // call.
      if (triggerDelay == null || triggerDelay.Delay == 0f)
      {
        AdvanceOnControllers(caller);
      }
      else
      {
        // The coroutine belongs to this component, so disabling or destroying it before the wait
        // ends stops the advance.
        StartCoroutine(AdvanceCoroutine(caller, triggerDelay.Delay));
      }
    }
    else
    {
      Debug.LogWarning("NUFButtonTrigger.Advance failed - UIFlowAnimator is null");
    }
  }

  private IEnumerator AdvanceCoroutine(GameObject caller, float delay)
  {
    yield return new WaitForSeconds(delay);
    AdvanceOnControllers(caller);
  }

  private void AdvanceOnControllers(GameObject caller)
  {
    // Every controller receives the same caller, in the order GetComponents returned them.
    foreach (NUFController controller in UIFlowControllers)
    {
      controller.Advance(caller);
    }
  }
}
