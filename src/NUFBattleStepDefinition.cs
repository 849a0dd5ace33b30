/*
 * Steps a battle tutorial stage through its actions in order, gated by the battle controller's
 * current state. CurrentAction starts at -1. Each Advance cleans up the current action and starts
 * the next one only if that action's BattleState matches the controller's state. When the index
 * runs past the last action, the profile's NUF progress is advanced.
 */
using UnityEngine;

[System.Serializable]
public class NUFBattleStepDefinition : NUFAbstractStepDefinition
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public NUFBattleAction[] Actions;
  
  //-----------------------------------------------
  // Constructors
  //-----------------------------------------------
  public NUFBattleStepDefinition() : base()
  {
    // -1 means no action has started yet, so the first Advance begins at index 0.
    CurrentAction = -1;
  }

  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public bool IsBlocking
  {
    get
    {
      // The step blocks only while a valid action is current and that action's popup has a button.
      if (0 <= CurrentAction && CurrentAction < Actions.Length && Actions[CurrentAction].PopupOptions.HasButton)
      {
        return true;
      }

      return false;
    }
  }
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public void Advance(NUFFlowController flowController)
  {
    if (0 <= CurrentAction && CurrentAction < Actions.Length)
    {
      Actions[CurrentAction].Cleanup(flowController, this);
    }
    
    int nextIndex = CurrentAction + 1;
    if (0 <= nextIndex && nextIndex < Actions.Length)
    {
      NUFBattleAction nextAction = Actions[nextIndex];
      // When the states differ, CurrentAction is left unchanged and the next action is not
      // started.
      if (nextAction.BattleState == GameContext.Instance.Controller.CurrentState)
      {
        // Reports the index being left, which is -1 on the first advance, before CurrentAction
        // moves to nextIndex.
        AnalyticsManager.OnNUFStageSubStepCompleted(CurrentAction);
        
        nextAction.Setup(flowController, this);
        nextAction.OnEnterScreen(flowController, this);
        CurrentAction = nextIndex;
      }
    }
    else
    {
      // Past the last action the index is pinned to Length, so IsBlocking reads false. For
      // example, with 3 actions, CurrentAction 2 gives nextIndex 3, and the profile's NUF step
      // moves on.
      CurrentAction = Actions.Length;
      Profile.PlayerProfile.NUF.Advance();
    }
  }
  
  public void AdvanceIfSameBattleState(NUFFlowController flowController)
  {
    int nextIndex = CurrentAction + 1;
    // Advances only when both the current and the next action exist and share a BattleState, so
    // this call never crosses into the next battle state.
    if (0 <= CurrentAction && CurrentAction < Actions.Length && 0 <= nextIndex && nextIndex < Actions.Length && 
        Actions[CurrentAction].BattleState == Actions[nextIndex].BattleState)
    {
      Advance(flowController);
    }
  }
}
