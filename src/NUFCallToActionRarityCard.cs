/*
 * Points at the first card in the attack hand whose rarity equals Rarity. If none matches it takes
 * the first card in the hand, or returns null for an empty hand.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUFCallToActionRarityCard : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Data.CardRarity Rarity;

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    List<GameObject> hand = GameContext.Instance.AttackDeck.Hand;
    foreach (GameObject gameObject in hand)
    {
      CardPopulator CardPopulator = gameObject.GetComponent<CardPopulator>();
      if (CardPopulator.Card.Rarity == Rarity)
      {
        return gameObject;
      }
    }

    // The fallback returns the first card on its first pass; an empty hand skips it.
    foreach (GameObject gameObject in hand)
    {
      return gameObject;
    }

    return null;
  }
}
