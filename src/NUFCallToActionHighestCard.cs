/*
 * Points at the card in the attack hand with the highest calculated play skill damage and turns
 * off holding on it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUFCallToActionHighestCard : NUFCallToAction
{
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    List<GameObject> hand = GameContext.Instance.AttackDeck.Hand;
    // Sorts the hand list in place by descending CalculatedDamage, so hand[0] is the strongest
    // card. Any pair where either card lacks an EffectContainer compares as equal.
    hand.Sort(delegate(GameObject a, GameObject b)
    {
      EffectContainer containerA = a.GetComponent<EffectContainer>();
      EffectContainer containerB = b.GetComponent<EffectContainer>();
      if (containerA != null && containerB != null)
      {
        return -1 * containerA.PlaySkill.CalculatedDamage.CompareTo(containerB.PlaySkill.CalculatedDamage);
      }

      return 0;
    });
    
    if (hand.Count > 0)
    {
      // Cards without a Holdable are still returned, just without the hold change.
      Holdable holdable = hand[0].GetComponent<Holdable>();
      if (holdable != null)
      {
        holdable.AllowHold = false;
      }

      return hand[0];
    }

    return null;
  }
}
