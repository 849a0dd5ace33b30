/// <summary>
/// The monster's interaction bonus: more time for interactions and slower moving markers.
/// </summary>
public class InteractionBuff : Buff
{
    /// <summary>Makes the buff with the given bonus (1 is none).</summary>
    public InteractionBuff(BuffContext context, float multiplier) : base(context)
    {
        Multiplier = multiplier;
    }

    /// <summary>The bonus; 1 is none.</summary>
    public float Multiplier { get; set; }

    /// <summary>Factor on an interaction's time.</summary>
    public float TimeMultiplier
    {
        get { return Multiplier; }
    }

    /// <summary>Factor on the speed of an interaction's markers.</summary>
    public float SpeedMultiplier
    {
        get { return Multiplier > 0f ? 1f / Multiplier : 1f; }
    }
}
