/*
 * Picks a card under CardContainer for the finger. The first choice is the first attack card that
 * meets all four parts of Rule. Otherwise it takes the first selectable profile card, and failing
 * both it returns null.
 */
using UnityEngine;
using Data;

public class NUFCallToActionGetMonsterCard : NUFCallToAction
{
  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public NUFCardSortRule Rule;
  public Transform CardContainer;

  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public override GameObject FindCallToAction(NUFBaseStepDefinition definition, NUFAction action)
  {
    foreach (Transform transform in CardContainer)
    {
      AttackCardPopulator populator = transform.GetComponentInChildren<AttackCardPopulator>();
      if (populator != null)
      {
        Card card = populator.Card;
        int matches = 0;
        if (Rule.MatchesColour(card.Element))
        {
          matches++;
        }

        if (Rule.MatchesRarity(card.Rarity))
        {
          matches++;
        }

        if (Rule.MatchesPlaySkill(card.PlaySkill))
        {
          matches++;
        }

        if (Rule.MatchesHandSkill(card.HandSkill))
        {
          matches++;
        }

        // All four checks must pass, and any rule field set to Any always passes. For example, a
        // rule with only Colour Red set matches the first red card.
        if (matches == NUFCardSortRule.MaxPriority)
        {
          return transform.gameObject;
        }
      }
    }

    // The fallback looks at UIProfileCard rather than AttackCardPopulator and takes the first one
    // marked Selectable.
    foreach (Transform transform in CardContainer)
    {
      UIProfileCard populator = transform.GetComponentInChildren<UIProfileCard>();
      if (populator != null)
      {
        if (populator.Selectable)
        {
          return transform.gameObject;
        }
      }
    }
    
    return null;
  }
}
