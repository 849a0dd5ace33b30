/// <summary>
/// Where a buff belongs: the global buff list, who made it, on whom, and its origin.
/// </summary>
public class BuffContext
{
    /// <summary>The buff list of the game state (on the EffectFactory).</summary>
    public BuffList GlobalEffects { get; set; }

    /// <summary>The side that made the buff.</summary>
    public TargetableComponent User { get; set; }

    /// <summary>The opposing side.</summary>
    public TargetableComponent Target { get; set; }

    /// <summary>What made the buff.</summary>
    public Buff.BuffOrigin Origin { get; set; }
}
