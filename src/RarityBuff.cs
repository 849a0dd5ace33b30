/// <summary>
/// The city's multiplier for the cards of one rarity that it plays.
/// </summary>
public class RarityBuff : Buff
{
    /// <summary>Makes the buff for one rarity.</summary>
    public RarityBuff(BuffContext context, Data.CardRarity rarity, float multiplier) : base(context)
    {
        Rarity = rarity;
        Multiplier = multiplier;
    }

    /// <summary>Rarity whose cards are multiplied.</summary>
    public Data.CardRarity Rarity { get; private set; }

    /// <summary>Damage factor.</summary>
    public float Multiplier { get; set; }

    /// <summary>Multiplies the holder's cards of this rarity.</summary>
    public override float GetDamageMultiplier(BattleEffect effect)
    {
        if (IsOwnEffect(effect) && effect.Context.CardData != null && effect.Context.CardData.Card.Rarity == Rarity)
        {
            return Multiplier;
        }
        return 1f;
    }
}
