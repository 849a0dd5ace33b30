/// <summary>
/// The monster's charge rate of megazone points (read by MegazonePointManager).
/// </summary>
public class MegazonePointBuff : Buff
{
    /// <summary>Makes the buff with the given charge rate.</summary>
    public MegazonePointBuff(BuffContext context, float chargeRate) : base(context)
    {
        Multiplier = chargeRate;
    }

    /// <summary>Factor on the points an interaction gives.</summary>
    public float Multiplier { get; set; }
}
