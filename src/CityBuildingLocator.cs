using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to mark city building locations.
/// </summary>
public class CityBuildingLocator : MonoBehaviour
{
    public int MinStoreyHeight;
    public int MaxStoreyHeight;

    private List<CityStoreyLocator> m_storeys;

    public Data.CardRarity Rarity {get;set;}

    /// <summary>
    /// Lazily fills from child storey locators, including inactive ones. An empty list is refilled
    /// on every access, so a building with no storeys rescans each time.
    /// </summary>
    public List<CityStoreyLocator> Storeys 
    { 
        get 
        { 
            if(m_storeys == null)
            {
                m_storeys = new List<CityStoreyLocator>();
            }

            if(m_storeys.Count == 0)
            {
                m_storeys.AddRange(this.GetComponentsInChildren<CityStoreyLocator>(true));
            }
            return m_storeys;
        }
    }

    /// <summary>
    /// Reading the property here fills the cache before other scripts query the storeys.
    /// </summary>
    void Awake()
    {
        // Attempt to pre-cache the list of storey locators.
        var storeys=this.Storeys;
    }
}
