/*
 * Enables and shows the collect-all button for this step and returns no object to point at.
 * ShouldEnable then keeps only that button enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFCallToActionExitBattleReport : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Button CollectAllButton;
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    CollectAllButton.enabled = true;
    CollectAllButton.gameObject.SetActive(true);
    return null;
  }
  
  public override bool ShouldEnable<T>(T component)
  {
    // This is a reference comparison, so it is true only for the exact CollectAllButton instance.
    if ((object)component == CollectAllButton)
    {
      return true;
    }
    return false;
  }
}
