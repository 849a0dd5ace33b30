/*
 * Runs a tutorial sequence tied to a profile NUF event through its Actions. Setup resets
 * CurrentAction to -1 and advances into the first action. Each later Advance moves on only if the
 * current action's popup has a button, or if the caller is one of its trigger buttons or its
 * call-to-action object. After the last action the event is deactivated and
 * SetGloballyDisabledButtons(true) is called.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NUFEventStepDefinition : NUFBaseStepDefinition
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Profile.ProfileNUF.NUFEvent Event;
  public NUFAction[] Actions;

  //-----------------------------------------------
  // Constructors
  //-----------------------------------------------
  public NUFEventStepDefinition() : base()
  {
    // Active starts false, and CurrentAction -1 means no action has started.
    Active = false;
    CurrentAction = -1;
  }

  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public bool Active { get; set; }
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public void Setup(NUFEventController flowController)
  {
    CurrentAction = -1;
    // A null caller is fine here, because with CurrentAction at -1 the caller check is skipped.
    Advance(flowController, null);
    // Leaves the final setting false even when an empty Actions list made Advance end with true.
    flowController.SetGloballyDisabledButtons(false);
  }

  public void ForceDeactivate(NUFEventController flowController)
  {
    // Acts only while an action is running, and resets to -1 so a later Setup restarts from the
    // first action.
    if (0 <= CurrentAction && CurrentAction < Actions.Length)
    {
      NUFAction action = Actions[CurrentAction];
      action.Cleanup(flowController, this);
      CurrentAction = -1;
      
      flowController.SetGloballyDisabledButtons(true);
    }
  }
  
  public void Advance(NUFEventController flowController, GameObject caller)
  {
    // Set before any check, so even a rejected caller leaves the flag false.
    flowController.SetGloballyDisabledButtons(false);

    if (0 <= CurrentAction && CurrentAction < Actions.Length)
    {
      NUFAction action = Actions[CurrentAction];
      // The call-to-action object counts as a trigger alongside the action's own trigger buttons.
      List<GameObject> triggerButtons = new List<GameObject>(action.TriggerButtons);
      if (action.CallToAction != null)
      {
        triggerButtons.Add(action.CallToAction);
      }
      
      // For example, when the popup has no button and the caller is not in the list, this returns
      // with the current action still running.
      if (!action.PopupOptions.HasButton && !triggerButtons.Contains(caller))
      {
        // Only advance if passed a valid parameter to skip this step
        return;
      }
      
      action.Cleanup(flowController, this);
    }
    
    // Going from -1 to 0 starts the first action.
    ++CurrentAction;
    if (CurrentAction < Actions.Length)
    {
      // Reports the index just finished, which is -1 when the first action starts.
      AnalyticsManager.OnNUFEventSubStepCompleted(Event, CurrentAction - 1);
      
      Actions[CurrentAction].Setup(flowController, this);
      Actions[CurrentAction].OnEnterScreen(flowController, this);
    }
    else
    {
      // The controller is told the event has finished.
      flowController.Deactivate(Event);
      flowController.SetGloballyDisabledButtons(true);
    }
  }
}
