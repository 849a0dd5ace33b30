/// <summary>
/// The monster's multiplier for the cards of one element that it plays.
/// </summary>
public class ElementalBuff : Buff
{
    /// <summary>Makes the buff for one element.</summary>
    public ElementalBuff(BuffContext context, Data.Element element, float multiplier) : base(context)
    {
        Element = element;
        Multiplier = multiplier;
    }

    /// <summary>Element whose cards are multiplied.</summary>
    public Data.Element Element { get; private set; }

    /// <summary>Damage factor.</summary>
    public float Multiplier { get; set; }

    /// <summary>Multiplies the holder's cards of this element (their current element).</summary>
    public override float GetDamageMultiplier(BattleEffect effect)
    {
        if (IsOwnEffect(effect) && effect.Context.CardData != null && effect.Context.CardData.CardElement == Element)
        {
            return Multiplier;
        }
        return 1f;
    }
}
