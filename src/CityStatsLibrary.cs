/*
 * Serializable lookup that maps each city stat enum value to a display entry holding an icon,
 * colours, a name string ID and an offset mode. Both indexers resolve through one switch, so an
 * integer index is cast to the enum and then handled exactly like an enum index.
 */
using UnityEngine;

[System.Serializable]
public class CityStatsLibrary
{
    [System.Serializable]
    public class StatEntry
    {
        public Sprite Icon;
        public Color IconColor = Color.white;
        public Color BackingColor = new Color(1.0f, 1.0f, 1.0f, 0.25f);
        [Tooltip("String table ID for stat name")]
        public string NameID;
        [Tooltip("Offset means display value as a +/- %")]
        public StatIconLibrary.StatOffset OffsetStat;
    };
    
    public StatEntry CriticalBase;
    public StatEntry CriticalChance;
    public StatEntry BronzeRarityBuff;
    public StatEntry SilverRarityBuff;
    public StatEntry GoldRarityBuff;
    public StatEntry DiamondRarityBuff;

    public StatEntry this[int i]
    {
        get
        {
            // The int is cast without a range check, so an out-of-range value such as 99 falls
            // through to the switch default and yields CriticalBase.
            return this[(Profile.ProfileCity.CityStats)i];
        }
    }

    public StatEntry this[Profile.ProfileCity.CityStats index]
    {
        get
        {
            switch (index)
            {
                // The default label shares CriticalBase with CriticalDmg, so every unlisted enum
                // value gets the critical damage entry.
                default:
                case Profile.ProfileCity.CityStats.CriticalDmg:
                    return CriticalBase;
                case Profile.ProfileCity.CityStats.CriticalChance:
                    return CriticalChance;
                case Profile.ProfileCity.CityStats.RarityMultiplier_Bronze:
                    return BronzeRarityBuff;
                case Profile.ProfileCity.CityStats.RarityMultiplier_Silver:
                    return SilverRarityBuff;
                case Profile.ProfileCity.CityStats.RarityMultiplier_Gold:
                    return GoldRarityBuff;
                case Profile.ProfileCity.CityStats.RarityMultiplier_Diamond:
                    return DiamondRarityBuff;
            }
        }
    }
}
