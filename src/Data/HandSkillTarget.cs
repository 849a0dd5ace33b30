namespace Data
{
    /// <summary>
    /// Whose cards a hand skill changes. Parsed by name from the hand skill table.
    /// </summary>
    public enum HandSkillTarget
    {
        Self,
        AlliedDeck,
        OpposingDeck
    }
}
