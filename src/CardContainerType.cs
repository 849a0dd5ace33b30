/*
 * Defines the four card places as single bits plus unions by side and by kind. It adds extension
 * tests on those flags and defines CardInfo, the per-card record that containers build and sort.
 */
using UnityEngine;

public static class CardContainerTypeExtensions
{
    /// <summary>
    /// Each test ANDs with a two-bit union and checks for any overlap. For example, AttackInventory
    /// | DefenseDeck is 6: IsAttack gives 6 &amp; 3 = 2, so true, and IsDeck gives 6 &amp; 5 = 4,
    /// so also true. A mixed value can therefore pass several tests.
    /// </summary>
    public static bool IsAttack(this CardContainerType value) { return (value & CardContainerType.AttackCards) > 0; }
    public static bool IsDefense(this CardContainerType value) { return (value & CardContainerType.DefenseCards) > 0; }
    public static bool IsDeck(this CardContainerType value) { return (value & CardContainerType.Deck) > 0; }
    public static bool IsInventory(this CardContainerType value) { return (value & CardContainerType.Inventory) > 0; }
}

/// <summary>
/// Where a card is kept. The four places are distinct bits; the unions test a side or a kind.
/// </summary>
[System.Flags]
public enum CardContainerType
{
    AttackDeck = 1,
    AttackInventory = 2,
    DefenseDeck = 4,
    DefenseInventory = 8,
    AttackCards = AttackDeck | AttackInventory,
    DefenseCards = DefenseDeck | DefenseInventory,
    Deck = AttackDeck | DefenseDeck,
    Inventory = AttackInventory | DefenseInventory
}

/// <summary>
/// The id, side and owning container are fixed at construction, while IsInDeck and IsNew can be
/// changed later. IsInInventory is always the opposite of IsInDeck.
/// </summary>
public class CardInfo
{
    private int m_cardId;
    private bool m_isAttackCard;
    private CardContainer m_container;
    public int CardId { get { return m_cardId; } }
    public bool IsAttackCard { get { return m_isAttackCard; } }
    public bool IsDefenseCard { get { return !m_isAttackCard; } }

    public bool IsInInventory { get { return !IsInDeck; } }
    public bool IsInDeck { get; set; }
    public bool IsNew { get; set; }

    public CardContainer Container { get { return m_container; } }

    public CardInfo(int cardId, bool isAttackCard, bool isInDeck, bool isNew, CardContainer container)
    {
        m_cardId = cardId;
        m_container = container;
        m_isAttackCard = isAttackCard;
        IsInDeck = isInDeck;
        IsNew = isNew;
    }

    /// <summary>
    /// Compares id, side, place and the new flag, but not Container. It overloads rather than
    /// overrides object.Equals, so it applies only when called with a CardInfo argument.
    /// </summary>
    public bool Equals(CardInfo o)
    {
        return m_cardId == o.m_cardId &&
               m_isAttackCard == o.m_isAttackCard &&
               IsInDeck == o.IsInDeck &&
               IsNew == o.IsNew;
    }
}
