/*
 * Turns a list of card IDs into one ID per rule slot. FindCards shuffles the candidates, then
 * fills slots in order of rule Priority from 4 down to 0. Each slot takes the first card that
 * meets its rule on all four axes and passes the optional Validator, and matched cards are removed
 * from the input list. Slots still empty are then filled from whatever remains, and any slot left
 * at -1 means no card fitted.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Data;

/// <summary>
/// Optional hooks for FindCards: Validator can veto a card ID, and OnCardAdded sees each placement.
/// </summary>
public class NUFCardSortEvents
{
  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public Predicate<int> Validator { get; set; }
  /// <summary>
  /// Called with the ordered list and the index of the slot just assigned.
  /// </summary>
  public Action<List<int>, int> OnCardAdded { get; set; }
}

public static class NUFCardSortRuleUtilities
{
  //-----------------------------------------------
  // Public Methods
  //-----------------------------------------------
  public static List<int> FindCards(this NUFCardSortRule[] rules, List<int> cards, bool isAttackDeck, NUFCardSortEvents events)
  {
    // Shuffling makes which of several equally matching cards a slot receives random. The caller's
    // own list is reordered here and shrinks as cards are taken.
    cards.Shuffle();
    
    List<int> ordered = new List<int>();
    for (int i = 0; i < rules.Length; ++i)
    {
      // -1 marks an unfilled slot, so the result always has one entry per rule.
      ordered.Add(-1);
    }
    
    // first find all cards matching each priority starting with the maximum priority and then going down
    for (int p = NUFCardSortRule.MaxPriority; p >= 0; --p)
    {
      for (int i = 0; i < rules.Length; ++i)
      {
        NUFCardSortRule rule = rules[i];
        if (rule.Priority == p)
        {
          // Specific rules claim cards before general ones. For example, with rules of priority 0
          // and 2, slot 1 picks first, then the all-Any slot 0 takes any remaining valid card. A
          // rule with no match writes -1 here.
          int id = isAttackDeck ? rule.FindAttackCard(cards, events) : rule.FindDefenseCard(cards, events);
          ordered[i] = id;
          
          if (events != null)
          {
            // OnCardAdded is called even when this slot received -1.
            events.OnCardAdded(ordered, i);
          }
        }
      }
    }
    
    // for cards that have yet to be selected, choose any card if we can or -1 if there are no cards left
    for (int i = 0; i < ordered.Count; ++i)
    {
      // Only slots whose rule found no full match reach this pass.
      if (ordered[i] == -1)
      {
        if (cards.Count > 0)
        {
          // Each remaining card is tried in order and the first the Validator accepts is taken.
          // If none pass, the slot stays -1.
          for (int c = 0; c < cards.Count; ++c)
          {
            // Null events accepts every card. When events is given, both Validator and OnCardAdded
            // are called, so both must be set.
            if (events == null || events.Validator(cards[c]))
            {
              ordered[i] = cards[c];
              if (events != null)
              {
                events.OnCardAdded(ordered, i);
              }

              // The slot takes the first card the Validator accepts, in shuffled order, and the
              // break moves on to the next slot. If no card passes, the slot stays -1.
              cards.RemoveAt(c);
              break;
            }
          }
        }
      }
    }
    
    return ordered;
  }
  
  private static int FindAttackCard(this NUFCardSortRule rule, List<int> cards, NUFCardSortEvents events)
  {
    // Card IDs are used directly as indices into the attack card table.
    AttackCardData cardData = Database.Instance.GetData<AttackCardData>();
    for (int i = 0; i < cards.Count; )
    {
      int cardID = cards[i];
      // IDs outside the table are skipped rather than removed, so they can still fill an empty
      // slot in FindCards' fallback pass, which does no range check.
      if (0 <= cardID && cardID < cardData.Count)
      {
        AttackCard card = cardData[cardID];
        if (GetMatches(rule, card) == NUFCardSortRule.MaxPriority)
        {
          if (events == null || events.Validator(cardID))
          {
            // The accepted ID is removed so that no later slot can take it.
            cards.RemoveAt(i);
            return cardID;
          }
        }
      }
      
      ++i;
    }
    
    return -1;
  }
  
  /// <summary>
  /// Same search as FindAttackCard, but against the defense card table.
  /// </summary>
  private static int FindDefenseCard(this NUFCardSortRule rule, List<int> cards, NUFCardSortEvents events)
  {
    DefenseCardData cardData = Database.Instance.GetData<DefenseCardData>();
    for (int i = 0; i < cards.Count; )
    {
      int cardID = cards[i];
      if (0 <= cardID && cardID < cardData.Count)
      {
        DefenseCard card = cardData[cardID];
        if (GetMatches(rule, card) == NUFCardSortRule.MaxPriority)
        {
          if (events == null || events.Validator(cardID))
          {
            cards.RemoveAt(i);
            return cardID;
          }
        }
      }
      
      ++i;
    }
    
    return -1;
  }
  
  /// <summary>
  /// Counts the axes the card satisfies; Any axes always count, so 4 means a full match.
  /// </summary>
  private static int GetMatches(NUFCardSortRule rule, Card card)
  {
    int matches = 0;
    if (rule.MatchesColour(card.Element))
    {
      ++matches;
    }
    
    if (rule.MatchesRarity(card.Rarity))
    {
      ++matches;
    }

    if (rule.MatchesPlaySkill(card.PlaySkill))
    {
      ++matches;
    }

    if (rule.MatchesHandSkill(card.HandSkill))
    {
      ++matches;
    }

    return matches;
  }
}
