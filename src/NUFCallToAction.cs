/*
 * Base component for finding the UI object a tutorial step points at. Subclasses override
 * FindCallToAction and may also override which components stay enabled and which buttons count as
 * triggers.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class NUFCallToAction : MonoBehaviour
{
  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public NUFPointyFinger PointyFinger { get; set; }
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public abstract GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action);
  
  /// <summary>
  /// By default no component is kept enabled.
  /// </summary>
  public virtual bool ShouldEnable<T>(T component) where T : Behaviour
  {
    return false;
  }
  
  /// <summary>
  /// By default this returns null, meaning no extra trigger buttons.
  /// </summary>
  public virtual List<GameObject> TriggerButtons
  {
    get { return null; }
  }
}
