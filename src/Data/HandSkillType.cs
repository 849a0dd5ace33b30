namespace Data
{
    /// <summary>
    /// Hand skill of a card. Parsed by name from the card and hand skill tables; HandSkillData
    /// stores its rows at the integer value, so the values run from 0 without gaps.
    /// </summary>
    public enum HandSkillType
    {
        /// <summary>No hand skill.</summary>
        NONE = 0,
        /// <summary>Another spelling of <see cref="NONE"/>.</summary>
        None = NONE,
        /// <summary>Another spelling of <see cref="NONE"/>.</summary>
        Empty = NONE,
        Combust = 1,
        ReverseElements = 2,
        BuffRedElement = 3,
        BuffYellowElement = 4,
        BuffBlueElement = 5,
        BuffGreenElement = 6,
        BuffCommonRarity = 7,
        BuffUncommonRarity = 8,
        BuffRareRarity = 9,
        BuffSuperRareRarity = 10,
        Critical = 11,
        ChargeUp = 12,
        ElementChange = 13,
        Stealth = 14
    }
}
