/*
 * Shared base for tutorial step definitions: the current action index, the pointing finger object
 * and the screen the step uses. Only subclasses can set CurrentAction. NUFAbstractStepDefinition
 * adds the profile NUF step that a definition represents.
 */
using UnityEngine;

[System.Serializable]
public abstract class NUFBaseStepDefinition
{
  //-----------------------------------------------
  // Constructors
  //-----------------------------------------------
  protected NUFBaseStepDefinition()
  {
  }
  
  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public int CurrentAction { get; protected set; }
  public GameObject PointyFinger { get; set; }
  
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Transform Screen;
}

//-----------------------------------------------
[System.Serializable]
public abstract class NUFAbstractStepDefinition : NUFBaseStepDefinition
{
  /// <summary>
  /// The profile NUF step that this definition represents.
  /// </summary>
  public Profile.ProfileNUF.NUFStep NUFStep;

  //-----------------------------------------------
  // Constructors:
  //-----------------------------------------------
  protected NUFAbstractStepDefinition() : base()
  {
  }
}
