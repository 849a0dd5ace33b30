/// <summary>
/// Stops poison reaching the holder for the turn.
/// </summary>
public class PoisonBlockerBuff : Buff
{
    /// <summary>Makes a poison blocker buff.</summary>
    public PoisonBlockerBuff(BuffContext context) : base(context)
    {
    }
}
