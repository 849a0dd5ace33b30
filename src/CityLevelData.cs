/*
 * Holds the city's upgrade curves, read from a tab-separated text resource, and turns an upgrade
 * level into a stat. Load reads six floats for critical damage and critical chance, then three for
 * each card rarity in enum order. The reader hands out values in the order they are requested, so
 * the resource's column layout must match these calls. Critical damage and chance grow linearly
 * with level, and a rarity multiplier grows as a power of level.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class CityLevelData : Data.DatabaseContainer
{
    public float CriticalDmgInitial { get; private set; }

    public float CriticalDmgIncrease { get; private set; }

    public float CriticalDmgWeight { get; private set; }

    public float CriticalChanceInitial { get; private set; }

    public float CriticalChanceIncrease { get; private set; }

    public float CriticalChanceWeight { get; private set; }

    /// <summary>
    /// Per-rarity values, indexed by the integer value of a CardRarity through the accessors below.
    /// </summary>
    private float[] m_rarityBuffsInitial = new float[Enum.GetValues(typeof(Data.Element)).Length];
    private float[] m_rarityBuffsIncrease = new float[Enum.GetValues(typeof(Data.Element)).Length];
    private float[] m_rarityBuffsWeight = new float[Enum.GetValues(typeof(Data.Element)).Length];

    public float RarityBuffInitial(Data.CardRarity r) { return m_rarityBuffsInitial[(int)r]; }
    public float RarityBuffIncrease(Data.CardRarity r) { return m_rarityBuffsIncrease[(int)r]; }
    public float RarityBuffWeight(Data.CardRarity r) { return m_rarityBuffsWeight[(int)r]; }

    public CityLevelData() : base()
    {
        TextResource = "Data/CityLevels";
    }

    public override void Load()
    {
        TextAsset levels = Resources.Load(TextResource) as TextAsset;
        Data.TSVFileReader reader = new Data.TSVFileReader(levels.text, true);

        CriticalDmgInitial = reader.GetFloat();
        CriticalDmgIncrease = reader.GetFloat();
        CriticalDmgWeight = reader.GetFloat();

        CriticalChanceInitial = reader.GetFloat();
        CriticalChanceIncrease = reader.GetFloat();
        CriticalChanceWeight = reader.GetFloat();

        foreach (Data.CardRarity r in Enum.GetValues(typeof(Data.CardRarity)))
        {
            m_rarityBuffsInitial[(int)r] = reader.GetFloat();
            m_rarityBuffsIncrease[(int)r] = reader.GetFloat();
            m_rarityBuffsWeight[(int)r] = reader.GetFloat();
        }
    }

    public float CriticalDmg(int level)
    {
        // Linear growth: initial 1.5, increase 0.1 and level 3 give 1.5 + 3 × 0.1 = 1.8.
        return CriticalDmgInitial + level*CriticalDmgIncrease;
    }

    public float CriticalChance(int level)
    {
        return CriticalChanceInitial + level*CriticalChanceIncrease;
    }

    public float RarityMultiplier(Data.CardRarity r, int level)
    {
        // Power curve: initial 1.2, increase 0.5 and level 4 give 1.2 × 4^0.5 = 2.4, while level 1
        // returns the initial value unchanged.
        return RarityBuffInitial(r) * Mathf.Pow(level, RarityBuffIncrease(r));
    }

}
