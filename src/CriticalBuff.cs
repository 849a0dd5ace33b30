/// <summary>
/// Multiplies the holder's chance of a critical hit (read by CriticalHitManager).
/// </summary>
public class CriticalBuff : Buff
{
    /// <summary>Makes a critical buff with the given chance factor.</summary>
    public CriticalBuff(BuffContext context, float chance) : base(context)
    {
        Chance = chance;
    }

    /// <summary>Factor on the base critical chance.</summary>
    public float Chance { get; private set; }
}
