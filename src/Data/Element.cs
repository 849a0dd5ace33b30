namespace Data
{
    /// <summary>
    /// Card and monster element. Parsed by name from the tables; the values run from 0 without
    /// gaps because they index the elemental tables and name the saved levels ("EM{name}" locally,
    /// "EM{int}" online), so keep the order and add no aliases.
    /// </summary>
    public enum Element
    {
        Red = 0,
        Yellow = 1,
        Blue = 2,
        Green = 3,
        None = 4
    }
}
