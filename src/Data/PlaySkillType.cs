namespace Data
{
    /// <summary>
    /// Play skill of a card. Parsed by name from the card and play skill tables; PlaySkillData
    /// stores its rows at the integer value, so the values run from 0 without gaps.
    /// </summary>
    public enum PlaySkillType
    {
        /// <summary>No play skill.</summary>
        NONE = 0,
        /// <summary>Another spelling of <see cref="NONE"/>.</summary>
        Empty = NONE,
        PoisonRed = 1,
        PoisonYellow = 2,
        PoisonBlue = 3,
        PoisonGreen = 4,
        Drain = 5,
        DrainThief = 6,
        Provoke = 7,
        Saviour = 8,
        Haste = 9,
        PoisonBlocker = 10,
        MegazoneCharge = 11,
        Switcheroo = 12,
        ExperienceBoost = 13,
        Catchup = 14
    }
}
