/*
 * Marks one storey slot of a building and records the block spawned into it. Its per-rarity
 * override prefabs replace the randomly chosen block in CityBuildingManager.CreateStorey when they
 * are set and valid.
 */
using UnityEngine;

/// <summary>
/// Used to mark buildings storeys.
/// </summary>
public class CityStoreyLocator : MonoBehaviour 
{
    public QualityBasedPrefabResource CommonOverride;
    public QualityBasedPrefabResource UncommonOverride;
    public QualityBasedPrefabResource RareOverride;
    public QualityBasedPrefabResource SuperRareOverride;
    /// <summary>
    /// When false, CreateStorey destroys the SignLocator components under this storey right after
    /// spawning its block.
    /// </summary>
    public bool EnableSignage = true;

    public GameObject Block {get;set;}

    public QualityBasedPrefabResource GetOverride(Data.CardRarity rarity)
    {
        switch(rarity)
        {
            case Data.CardRarity.Bronze:
                return this.CommonOverride;
            case Data.CardRarity.Silver:
                return this.UncommonOverride;
            case Data.CardRarity.Gold:
                return this.RareOverride;
            case Data.CardRarity.Diamond:
                return this.SuperRareOverride;
            // Values outside the four rarities get no override, so the random block is used.
            default:
                return null;
        }
    }
}
