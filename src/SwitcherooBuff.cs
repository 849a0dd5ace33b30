/// <summary>
/// Sets the damage of the holder's card to the swapped value after a switcheroo.
/// </summary>
public class SwitcherooBuff : Buff
{
    /// <summary>Makes the buff with the factor that turns the card's damage into the swapped one.</summary>
    public SwitcherooBuff(BuffContext context, float multiplier) : base(context)
    {
        Multiplier = multiplier;
    }

    /// <summary>Damage factor.</summary>
    public float Multiplier { get; private set; }

    /// <summary>Multiplies the holder's effects.</summary>
    public override float GetDamageMultiplier(BattleEffect effect)
    {
        return IsOwnEffect(effect) ? Multiplier : 1f;
    }
}
