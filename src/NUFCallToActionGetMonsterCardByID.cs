/*
 * Points at the attack card under CardContainer whose ID equals CardData.CardID. Otherwise it
 * takes the first attack card there, or returns null when there is none.
 */
using UnityEngine;
using Data;

public class NUFCallToActionGetMonsterCardByID : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Transform CardContainer;
  public NUFCardData CardData;
  
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    foreach (Transform transform in CardContainer)
    {
      AttackCardPopulator populator = transform.GetComponentInChildren<AttackCardPopulator>();
      // Children without an AttackCardPopulator are skipped in both passes.
      if (populator != null && populator.AttackCard.CardID == CardData.CardID)
      {
        return transform.gameObject;
      }
    }
    
    // Reached only when no card has the configured ID.
    foreach (Transform transform in CardContainer)
    {
      AttackCardPopulator populator = transform.GetComponentInChildren<AttackCardPopulator>();
      if (populator != null)
      {
        return transform.gameObject;
      }
    }
    
    return null;
  }
}
