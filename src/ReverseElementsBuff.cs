/// <summary>
/// While on the global buff list, ElementManager swaps the elemental advantages.
/// </summary>
public class ReverseElementsBuff : Buff
{
    /// <summary>Makes a reverse-elements buff.</summary>
    public ReverseElementsBuff(BuffContext context) : base(context)
    {
    }
}
