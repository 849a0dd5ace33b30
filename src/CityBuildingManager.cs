using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Manages the creation and destruction of the city.
/// </summary>
public class CityBuildingManager : MonoBehaviour
{
    public CitySignageData CitySignageData;
    public CityBuildingData CityBuildingData;

    /// <summary>
    /// The seed used to create the city if a deck has not been provided.
    /// </summary>
    public int RandomSeed;
    public float TwoSignProportion;
    public float OneSignProportion;
    public float ZeroSignProportion;

    /// <summary>
    /// Order in which to destroy buildings.
    /// </summary>
    public List<CityBuildingLocator> DestructionOrder = new List<CityBuildingLocator>();
    public List<CityBuildingLocator> RarityOrder = new List<CityBuildingLocator>();

    /// <summary>
    /// Randomly creates the city, using a specific building rarity quality proportions for all buildings.
    /// </summary>
    /// <param name="primaryRarity">Primary rarity of city.</param>
    /// <param name="secondaryRarity">Secondary rarity of city.</param>
    public void CreateCity(List<GameObject> cards, RarityProportion primaryRarity, RarityProportion secondaryRarity)
    {
        // Seeding the shared Unity generator makes the layout repeatable; every later draw in this
        // call depends on the order of draws.
        UnityEngine.Random.seed = this.RandomSeed;
        
        if(cards != null)
        {
            var total = Data.Database.Instance.GetData<Data.DefenseCardData>().Count;
            List<int> cardIds = new List<int>();
            foreach(GameObject cardObj in cards)
            {
                cardIds.Add(cardObj.GetComponent<CardPopulator>().Card.CardID);
            }
            // Sorting makes the seed independent of card order, so the same deck always gives the
            // same city.
            cardIds.Sort();
            
            // Create seed using card IDs
            int seed = 0;
            int index = 1;
            foreach(int id in cardIds)
            {
                // Each id is weighted by a power of the card-data count. For example, with a total
                // of 10 and ids 3 and 7, the seed is 3 + 7*10 = 73. Large decks overflow int and
                // wrap, which still gives a repeatable seed.
                seed += index * id;
                index *= total;
            }
            UnityEngine.Random.seed = seed;
        }

        // Calculate building rarity proportions.
        var buildingRarities = this.GetBuildingRarities(primaryRarity, secondaryRarity);
        this.CreateBuildings(buildingRarities);
        this.CreateSignage(primaryRarity.Rarity);

        // Reseeds from the tick count so later random use elsewhere is not tied to the deck seed.
        UnityEngine.Random.seed = System.Environment.TickCount;
    }

    /// <summary>
    /// Destroys the city
    /// </summary>
    public void DestroyCity()
    {
        // In Rarity order destroy the cities
        foreach(var building in this.RarityOrder)
        {
            var storeys = building.Storeys;
            foreach(var storey in storeys)
            {
                // Only storeys that received a block are cleared. Block is not reset to null, so a
                // later call meets destroyed references.
                if(storey.Block != null)
                {
                    // Immediate destruction is used because blocks carry DontSave and may exist
                    // outside play mode.
                    GameObject.DestroyImmediate(storey.Block);
                }
            }
        }
    }

    void OnDestroy()
    {
        this.DestroyCity();
    }
    
    /// <summary>
    /// Gives one rarity per entry of RarityOrder. The first round(secondary proportion × count)
    /// entries get the secondary rarity and the rest get the primary. For example, 0.4 × 10
    /// buildings gives 4 secondary and 6 primary.
    /// </summary>
    protected Data.CardRarity[] GetBuildingRarities(RarityProportion primaryRarity, RarityProportion secondaryRarity)
    {
        var buildings = new Data.CardRarity[this.RarityOrder.Count];
        int index = 0;

        if(secondaryRarity != null)
        {
            int count = Mathf.RoundToInt(secondaryRarity.Proportion * buildings.Length);
            
            for(; index < count; index++)
            {
                buildings[index] = secondaryRarity.Rarity;
            }
        }

        for(; index < buildings.Length; index++)
        {
            buildings[index] = primaryRarity.Rarity;
        }

        return buildings;
    }

    /// <summary>
    /// Responsible for creating the city using the specification provided.
    /// </summary>
    /// <param name="buildingRarities">Buildings and their matching rarity.</param>
    protected void CreateBuildings(Data.CardRarity[] buildingRarities)
    {
        for(int index = 0; index < this.RarityOrder.Count; index++)
        {
            var buildingLocator = this.RarityOrder[index];
            // The rarity is stored on the locator so that signage can read it later.
            buildingLocator.Rarity = buildingRarities[index];

            var buildings = this.CityBuildingData.GetDefinition(buildingLocator.Rarity);
            var building = buildings.GetRandom();
            var topBlock = building.TopBlocks.GetRandom();
            var middleBlock = building.MiddleBlocks.GetRandom();
            var specialBlock = building.SpecialBlocks.GetRandom();
            var baseBlock = building.BaseBlocks.GetRandom();

            var storeys = buildingLocator.Storeys;

            // Random.Range with ints excludes the maximum, so MaxStoreyHeight itself is never
            // picked before clamping.
            int count = UnityEngine.Random.Range(buildingLocator.MinStoreyHeight, buildingLocator.MaxStoreyHeight);
            // Determine the number of storeys based on the size 
            count = Mathf.Clamp(count, 2, storeys.Count);

            // Zero means no special storey, because the middle loop starts at 1.
            int specialStorey = 0; // The position of the special block.

            if(specialBlock != null)
            {
                // The result falls in 1..count-2, so the special block always replaces a middle
                // storey. With count 2, Range(1,1) returns 1, but no middle storey exists, so the
                // special block is not placed.
                specialStorey = UnityEngine.Random.Range(1, count-1);
            }
            
            // Create building with random height.

            CreateStorey(storeys[0], baseBlock, buildingLocator.Rarity);
            
            for(int lay = 1; lay < count-1; lay++)
            {
                if(lay == specialStorey)
                {
                    this.CreateStorey(storeys[lay], specialBlock, buildingLocator.Rarity);
                }
                else
                {
                    this.CreateStorey(storeys[lay], middleBlock, buildingLocator.Rarity);
                }
            }

            // The top always goes on the last used storey; any storeys above it are left empty.
            this.CreateStorey(storeys[count-1], topBlock, buildingLocator.Rarity);
        }

    }

    protected virtual void CreateStorey(CityStoreyLocator storey, QualityBasedPrefabResource blockTemplate, Data.CardRarity rarity)
    {
        // A per-storey override for this rarity replaces the chosen block only if it is valid.
        var overriddenBlock = storey.GetOverride(rarity);
        if(overriddenBlock != null && overriddenBlock.IsValid())
        {
            blockTemplate = overriddenBlock;
        }

        // Create the object, setting the first sibling so that the locator
        // always appears on top of the prefab block.
        var block = GameObject.Instantiate(blockTemplate.LoadAs<GameObject>()) as GameObject;
        block.transform.SetParent(storey.transform, false);
        block.transform.SetAsFirstSibling();
        // Everything inside of the city should not be saved and should match its parent's layer.
        block.SetHideFlagsRecursively(HideFlags.DontSave);
        block.SetLayerRecursively(storey.gameObject.layer);
        // Assign the block to the storey object.
        storey.Block = block;

        // If the storey is not enabled for signage we should delete all the sign locators.
        if(!storey.EnableSignage)
        {
            // This removes the SignLocator components, not their objects, so CreateSignage cannot
            // find these locators afterwards.
            foreach(var locator in storey.GetComponentsInChildren<SignLocator>())
            {
                GameObject.DestroyImmediate(locator);
            }
        }
    }

    /// <summary>
    /// Responsible for creating the signage for storeys that have signs enabled.
    /// </summary>
    /// <param name="rarity">The primary rarity of the city.</param>
    protected virtual void CreateSignage(Data.CardRarity rarity)
    {
        // Works on a shuffled copy so that RarityOrder itself is left unchanged. Each building is
        // used by at most one of the two loops below.
        List<CityBuildingLocator> buildings = new List<CityBuildingLocator>(this.RarityOrder);
        buildings.Shuffle();

        int totalBuildings = buildings.Count;

        // Floored, so small cities may get no signed buildings at all. ZeroSignProportion is not
        // read here.
        int oneSignBuildings = Mathf.FloorToInt(totalBuildings * this.OneSignProportion);
        int twoSignBuildings = Mathf.FloorToInt(totalBuildings * this.TwoSignProportion);

        List<SignLocator> locators = new List<SignLocator>();

        // Create the one sign building.
        for(int index = 0; index < oneSignBuildings && buildings.Count > 0; index++)
        {
            var locs = buildings[0].GetComponentsInChildren<SignLocator>();
            if(locs.Length > 0)
            {
                var locator = locs.GetRandom();
                locator.Rarity = buildings[0].Rarity;
                locators.Add(locator);
            }
            
            buildings.RemoveAt(0);
        }

        // Create the two sign buildings.
        for(int index = 0; index < twoSignBuildings && buildings.Count > 0; index++)
        {
            var buildingLocators = new List<SignLocator>(buildings[0].GetComponentsInChildren<SignLocator>());
            // Despite the "two sign" name, up to five distinct locators are taken per building.
            for(int sign = 0; sign < 5 && buildingLocators.Count > 0; sign++)
            {
                var locator = buildingLocators.RemoveRandom();
                locator.Rarity = buildings[0].Rarity;
                locators.Add(locator);
            }

            buildings.RemoveAt(0);
        }

        // Shuffle the locators so that they don't appear in orders.
        locators.Shuffle();

        // Create the sign objects
        var signage = new CitySignageCollection(this.CitySignageData.GetSignage(rarity));

        // Setup signs
        foreach(var locator in locators)
        {
            // Resources are drawn without replacement, so once a type runs out, its remaining
            // locators get no sign.
            var resource = signage.GetSign(locator.Type);
            if(resource != null)
            {
                var sign = GameObject.Instantiate(resource.LoadAs<GameObject>(true)) as GameObject;
                sign.SetHideFlagsRecursively(HideFlags.DontSave);
                sign.transform.SetParent(locator.transform, false);
                sign.SetLayerRecursively(locator.gameObject.layer);
            }
        }
    }
}
