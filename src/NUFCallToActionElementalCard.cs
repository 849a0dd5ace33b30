/*
 * Points at the first card in the attack hand whose element equals Element. If none matches, it
 * falls back to the first card in the hand, or returns null if the hand is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUFCallToActionElementalCard : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public Data.Element Element;

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    List<GameObject> hand = GameContext.Instance.AttackDeck.Hand;
    foreach (GameObject gameObject in hand)
    {
      // Every card in the hand is expected to carry a CardPopulator.
      CardPopulator cardPopulator = gameObject.GetComponent<CardPopulator>();
      if (cardPopulator.CardElement == Element)
      {
        return gameObject;
      }
    }

    // The fallback loop returns the first card on its first pass; an empty hand skips it.
    foreach (GameObject gameObject in hand)
    {
      return gameObject;
    }

    return null;
  }
}
