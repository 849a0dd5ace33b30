/*
 * Maps a card rarity to one of four arrays of building definitions.
 * CityBuildingManager.CreateBuildings calls GetDefinition for each building locator and picks a
 * random definition from the returned array.
 */
using UnityEngine;

/// <summary>
/// Manages city building prefab resources.
/// </summary>
public class CityBuildingData : ScriptableObject
{
    public CityBuildingDefinition[] CommonBuildings;
    public CityBuildingDefinition[] UncommonBuildings;
    public CityBuildingDefinition[] RareBuildings;
    public CityBuildingDefinition[] SuperRareBuildings;

    /// <summary>
    /// Diamond, Gold and Silver each have their own array. Bronze and any other value fall through
    /// to CommonBuildings.
    /// </summary>
    public CityBuildingDefinition[] GetDefinition(Data.CardRarity rarity)
    {
        switch(rarity)
        {
            case Data.CardRarity.Diamond:
                return this.SuperRareBuildings;
            case Data.CardRarity.Gold:
                return this.RareBuildings;
            case Data.CardRarity.Silver:
                return this.UncommonBuildings;
            default:
                return this.CommonBuildings;
        }
    }
}
