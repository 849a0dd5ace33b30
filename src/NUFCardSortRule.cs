/*
 * Describes a card slot's filter on four axes: colour, rarity, play skill and hand skill, each of
 * which may be Any. Priority counts the axes that are not Any, and NUFCardSortRuleUtilities uses
 * it to fill the most specific slots first. Each Matches method tests one axis and returns true
 * for Any. A card fits a rule when all four Matches calls succeed, so its match count equals
 * MaxPriority, 4.
 */
using System;
using System.Linq;
using Data;

[Serializable]
public class NUFCardSortRule
{
  //-----------------------------------------------
  // Types
  //-----------------------------------------------
  public const int MaxPriority = 4;

  /// <summary>
  /// Any matches every element; each other value matches only the Data.Element of the same name.
  /// </summary>
  public enum ColourRule
  {
    Any,
    Red,
    Blue,
    Green,
    Yellow,
  }

  /// <summary>
  /// Any matches every rarity; each other value matches only the CardRarity of the same name.
  /// </summary>
  public enum RarityRule
  {
    Any,
    Bronze,
    Silver,
    Gold,
    Diamond,
  }

  /// <summary>
  /// HasPlaySkill and HasNoPlaySkill split cards on whether their play skill type is
  /// PlaySkillType.NONE.
  /// </summary>
  public enum PlaySkillRule
  {
    Any,
    HasPlaySkill,
    HasNoPlaySkill,
  }

  /// <summary>
  /// HasHandSkill and HasNoHandSkill split cards on whether their hand skill type is
  /// HandSkillType.NONE.
  /// </summary>
  public enum HandSkillRule
  {
    Any,
    HasHandSkill,
    HasNoHandSkill
  }

  //-----------------------------------------------
  // Fields
  //-----------------------------------------------
  public RarityRule Rarity;
  public ColourRule Colour;
  public PlaySkillRule PlaySkill;
  public HandSkillRule HandSkill;

  //-----------------------------------------------
  // Properties
  //-----------------------------------------------
  public int Priority
  {
    get
    {
      // Counts the constrained axes, from 0 to 4. For example, Rarity Gold and Colour Red with
      // both skills set to Any gives 2.
      int priority = 0;
      if (Rarity != RarityRule.Any)
      {
        ++priority;
      }

      if (Colour != ColourRule.Any)
      {
        ++priority;
      }

      if (PlaySkill != PlaySkillRule.Any)
      {
        ++priority;
      }

      if (HandSkill != HandSkillRule.Any)
      {
        ++priority;
      }

      return priority;
    }
  }

  //-----------------------------------------------
  public bool MatchesColour(Element element)
  {
    // Any returns before the element is examined. Otherwise only the named colour's element
    // passes, and any element other than the four listed never matches.
    if (Colour == ColourRule.Any)
    {
      return true;
    }

    // Each check pairs one ColourRule with its Element, so only one branch can be true for a given
    // rule.
    if (Colour == ColourRule.Red && element == Element.Red)
    {
      return true;
    }

    if (Colour == ColourRule.Blue && element == Element.Blue)
    {
      return true;
    }

    if (Colour == ColourRule.Yellow && element == Element.Yellow)
    {
      return true;
    }

    if (Colour == ColourRule.Green && element == Element.Green)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Any returns at once. Otherwise only the rarity of the same name passes, and a rarity outside
  /// the four listed never matches.
  /// </summary>
  public bool MatchesRarity(CardRarity rarity)
  {
    if (Rarity == RarityRule.Any)
    {
      return true;
    }

    if (Rarity == RarityRule.Bronze && rarity == CardRarity.Bronze)
    {
      return true;
    }

    if (Rarity == RarityRule.Silver && rarity == CardRarity.Silver)
    {
      return true;
    }

    if (Rarity == RarityRule.Gold && rarity == CardRarity.Gold)
    {
      return true;
    }

    if (Rarity == RarityRule.Diamond && rarity == CardRarity.Diamond)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Any returns before playSkill is read; every other rule reads playSkill.Type.
  /// </summary>
  public bool MatchesPlaySkill(PlaySkillDefinition playSkill)
  {
    if (PlaySkill == PlaySkillRule.Any)
    {
      return true;
    }

    // PlaySkillType.NONE counts as having no play skill.
    if (PlaySkill == PlaySkillRule.HasNoPlaySkill && playSkill.Type == PlaySkillType.NONE)
    {
      return true;
    }

    if (PlaySkill == PlaySkillRule.HasPlaySkill && playSkill.Type != PlaySkillType.NONE)
    {
      return true;
    }

    return false;
  }

  /// <summary>
  /// Any returns before handSkill is read; every other rule reads handSkill.Type.
  /// </summary>
  public bool MatchesHandSkill(HandSkillDefinition handSkill)
  {
    if (HandSkill == HandSkillRule.Any)
    {
      return true;
    }

    // HandSkillType.NONE counts as having no hand skill.
    if (HandSkill == HandSkillRule.HasNoHandSkill && handSkill.Type == HandSkillType.NONE)
    {
      return true;
    }
    
    if (HandSkill == HandSkillRule.HasHandSkill && handSkill.Type != HandSkillType.NONE)
    {
      return true;
    }
    
    return false;
  }
}
