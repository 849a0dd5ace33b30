/// <summary>
/// Forces the provoked side's next interaction at the Provoke difficulty.
/// </summary>
public class ProvokeBuff : Buff
{
    /// <summary>Makes a provoke buff.</summary>
    public ProvokeBuff(BuffContext context) : base(context)
    {
    }
}
