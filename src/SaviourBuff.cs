/// <summary>
/// Blocks the next hit on the holder unless the attack has the elemental advantage.
/// </summary>
public class SaviourBuff : Buff
{
    /// <summary>Makes a saviour buff.</summary>
    public SaviourBuff(BuffContext context) : base(context)
    {
    }

    /// <summary>
    /// Blocks a hit on target with the given elemental multiplier: an attack with the advantage
    /// (above 1) gets through. A block uses the buff up. Returns whether the hit was blocked.
    /// </summary>
    public bool ApplySaviour(TargetableComponent target, float multiplier)
    {
        if (Expired || multiplier > 1f)
        {
            return false;
        }

        Deactivate();
        target.BuffList.RemoveExpiredBuffs();
        return true;
    }
}
