/*
 * Prepares the manage-defense step by firing the toggle-all-cards button's click listeners, and
 * points at nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFCallToActionSetupManageDefense : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Button ToggleAllCardsButton;

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    // Invoking onClick directly runs its listeners whether or not the button is interactable.
    ToggleAllCardsButton.onClick.Invoke();
    return null;
  }
}
