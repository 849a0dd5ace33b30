/*
 * Points at the button of the first child of BattleReportContainer that carries a
 * UIBattleReportEntry, after disabling the collect-all button's component.
 */
using UnityEngine;
using UnityEngine.UI;

public class NUFCallToActionGetBattleReport : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Transform BattleReportContainer;
  public Button CollectAllButton;
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    CollectAllButton.enabled = false;
    // Children without the entry component are skipped in child order. The method returns null
    // when no child has one, with the collect-all button left disabled.
    for (int i = 0; i < BattleReportContainer.childCount; ++i)
    {
      Transform child = BattleReportContainer.GetChild(i);
      UIBattleReportEntry entry = child.GetComponent<UIBattleReportEntry>();
      if (entry != null)
      {
        return entry.Button.gameObject;
      }
    }
    
    return null;
  }
}
