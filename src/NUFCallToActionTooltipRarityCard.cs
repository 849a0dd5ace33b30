/*
 * Extends the rarity card pick so the chosen card has to be held. Tapping is disabled, and
 * completing a hold or a furious tap advances the battle NUF controller past the current profile
 * step using NUFPopup.
 */
using UnityEngine;
using Profile;

public class NUFCallToActionTooltipRarityCard : NUFCallToActionRarityCard
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public GameObject NUFPopup;

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    // The base class picks the rarity match or the first card, so null here means the hand was
    // empty.
    GameObject callToAction = base.FindCallToAction(definition, action);
    
    if (callToAction != null)
    {
      Holdable holdable = callToAction.GetComponent<Holdable>();
      holdable.AllowTap = false;
      holdable.AllowHold = true;
      // A completed hold and a furious tap both lead to the same completion handler.
      holdable.OnHeld.AddListener(() => OnHeldCompleted(holdable));
      holdable.OnFuriousTap.AddListener(() => OnHeldCompleted(holdable));
    }

    return callToAction;
  }
  
  //-----------------------------------------------
  // Private Methods
  //-----------------------------------------------
  private void OnHeldCompleted(Holdable holdable)
  {
    // Restores tapping so the card behaves normally once this step is done.
    holdable.AllowTap = true;
    holdable.AllowHold = true;
    
    ProfileNUF.NUFStep stepData = PlayerProfile.NUF.CurrentStep;
    NUFBattleFlowController controller = GameContext.Instance.NUFController;
    // Passes the current profile step as both step arguments, then tells the controller its state
    // changed.
    controller.Advance(stepData, stepData, NUFPopup);
    controller.OnStateChanged();
  }
}
