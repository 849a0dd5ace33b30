namespace Data
{
    /// <summary>
    /// Card rarity. Parsed by name from the card tables; the values 0..3 index the rarity arrays
    /// of the city, so keep the order and add no aliases.
    /// </summary>
    public enum CardRarity
    {
        Bronze = 0,
        Silver = 1,
        Gold = 2,
        Diamond = 3
    }
}
