/*
 * Holds four signage arrays and returns one of them per card rarity.
 * CityBuildingManager.CreateSignage passes the city's primary rarity, so every sign in the city
 * comes from the same set.
 */
using UnityEngine;

/// <summary>
/// Used to manage sigange for the city.
/// </summary>
public class CitySignageData : ScriptableObject 
{
    public CitySignageResource[] CommonSignage;
    public CitySignageResource[] UncommonSignage;
    public CitySignageResource[] RareSignage;
    public CitySignageResource[] SuperRareSignage;

    /// <summary>
    /// Bronze and any unlisted rarity get CommonSignage.
    /// </summary>
    public CitySignageResource[] GetSignage(Data.CardRarity rarity)
    {
        switch(rarity)
        {
            case Data.CardRarity.Diamond:
                return this.SuperRareSignage;
            case Data.CardRarity.Gold:
                return this.RareSignage;
            case Data.CardRarity.Silver:
                return this.UncommonSignage;
            default:
                return this.CommonSignage;
        }
    }
}
