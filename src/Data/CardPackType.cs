namespace Data
{
    /// <summary>
    /// Kind of card pack. The integer is read from the gacha table and from server offers, so
    /// the numbering is fixed; None means no pack.
    /// </summary>
    public enum CardPackType
    {
        None = 0,
        BasicCard = 1,
        BasicPack = 2,
        PremiumCard = 3,
        PremiumPack = 4,
        MonsterPack = 5,
        CityPack = 6
    }
}
