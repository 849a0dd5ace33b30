using System;
using Data;

/// <summary>
/// A single reward line: either an amount of energy, tokens or premium currency, or one attack or
/// defense card together with its resolved Card.
/// </summary>
public class GameReward : IComparable
{
    public RewardType Type;

    public int Amount;

    public int CardID;

    /// <summary>
    /// This is null for currency rewards, and it is set for card rewards when the ID is found in
    /// the table.
    /// </summary>
    public Card Card { get; private set; }
    public bool IsCardRandom;

    public GameReward(RewardType typeIn, int amount)
    {
        Type = typeIn;
        Amount = amount;
        CardID = -1;
        Card = null;
        IsCardRandom = false;
    }

    /// <summary>
    /// Picks a random card of the given rarity at construction time, so the card is fixed before it
    /// is validated or shown.
    /// </summary>
    public GameReward(bool isAttackCard, CardRarity rarity) 
    {
        IsCardRandom = true;
        int cardID = isAttackCard ? Database.Instance.GetData<AttackCardData>().GetRandomCardID(rarity) : Database.Instance.GetData<DefenseCardData>().GetRandomCardID(rarity);
        InitialiseCard(isAttackCard ? RewardType.AttackCard : RewardType.DefenseCard, cardID);
    }

    /// <summary>
    /// The cardID is not range-checked here; Validate is what rejects IDs that fall outside the
    /// table.
    /// </summary>
    public GameReward(bool isAttackCard, int cardID)
    {
        IsCardRandom = false;
        //Cards won from web rewards always come with card IDs
        InitialiseCard(isAttackCard ? RewardType.AttackCard : RewardType.DefenseCard, cardID);
    }

    public GameReward(Card card)
    {
        Type = card is AttackCard ? RewardType.AttackCard : RewardType.DefenseCard;
        Amount = 1;
        CardID = card.CardID;
        IsCardRandom = false;
        Card = card;
    }

    /// <summary>
    /// Returns -1 if this should be displayed below otherObject, 0 if the same,  1 if this should be displayed above otherObject
    /// </summary>
    int IComparable.CompareTo(object otherObject)
    {
        GameReward other = (GameReward)otherObject;

        // Card rewards are ordered by rarity, then damage, then type, all highest first; if either
        // side has no card, the order falls back to plain RewardType order.
        if (Card != null && other.Card != null)
        {
            //Bigger rarity first
            int comparison = other.Card.Rarity.CompareTo(Card.Rarity);

            if (comparison == 0)
            {
                //Bigger damage first
                comparison = other.Card.Damage.CompareTo(Card.Damage);

                if (comparison == 0)
                {
                    //Attack cards first
                    comparison = other.Type.CompareTo(Type);
                }
            }

            return comparison;
        }
        else
        {
            return Type.CompareTo(other.Type);
        }
    }

    private void InitialiseCard(RewardType typeIn, int cardID)
    {
        UnityEngine.Debug.Assert(typeIn == RewardType.AttackCard || typeIn == RewardType.DefenseCard);

        Type = typeIn;
        Amount = 1;
        CardID = cardID;
        AttackCardData attackCardData = Database.Instance.GetData<AttackCardData>();
        DefenseCardData defenseCardData = Database.Instance.GetData<DefenseCardData>();
        // Looks the card up in the table that matches the type; an ID out of range leaves Card
        // null, for Validate to refuse.
        if (Type == RewardType.AttackCard)
            Card = CardID >= 0 && CardID < attackCardData.Count ? attackCardData[CardID] : null;
        else
            Card = CardID >= 0 && CardID < defenseCardData.Count ? defenseCardData[CardID] : null;
    }
}
