/*
 * Counts how many cards have each rarity and turns those counts into at most two RarityProportion
 * values. These are the two most common rarities, with the higher enum value as primary and their
 * shares rescaled to sum to 1. CityBuildingManager uses the secondary share to set how many
 * buildings get the secondary rarity. Any further rarities are dropped.
 */
using System.Collections.Generic;

public class RarityProportion
{
    public Data.CardRarity Rarity { get; set; }
    public float Proportion { get; set; }
}

/// <summary>
/// Provides utility functions relating to environment rarity for buildings.
/// </summary>
public class EnvironmentRarity
{
    public static Dictionary<Data.CardRarity, int> GetRarityCount(IList<UnityEngine.GameObject> cards)
    {
        Dictionary<Data.CardRarity, int> map = new Dictionary<Data.CardRarity, int>();

        foreach(UnityEngine.GameObject card in cards)
        {
            var data = card.GetComponent<CardPopulator>().Card;

            var rarity = data.Rarity;

            if(!map.ContainsKey(rarity))
            {
                map.Add(rarity, 0);
            }

            map[rarity]++;
        }

        return map;
    }

    /// <summary>
    /// Counts the same way as the GameObject overload, but looks each card ID up in the defense
    /// card data.
    /// </summary>
    public static Dictionary<Data.CardRarity, int> GetRarityCount(IList<int> cards)
    {
        var data = Data.Database.Instance.GetData<Data.DefenseCardData>();

        Dictionary<Data.CardRarity, int> map = new Dictionary<Data.CardRarity, int>();
        
        foreach(var cardId in cards)
        {
            var rarity = data[cardId].Rarity;
            
            if(!map.ContainsKey(rarity))
            {
                map.Add(rarity, 0);
            }
            
            map[rarity]++;
        }
        
        return map;
    }
    
    public static void CalculateRarity(int count, Dictionary<Data.CardRarity, int> rarityCounts, out RarityProportion primaryRarity, out RarityProportion secondaryRarity)
    {
        List<RarityProportion> proportions = new List<RarityProportion>();
        foreach(var pair in rarityCounts)
        {
            var proportion = new RarityProportion();
            proportion.Rarity = pair.Key;
            // A share is the count divided by the deck size, so 3 cards of one rarity in a 10-card
            // deck give 0.3.
            proportion.Proportion = (float)pair.Value / (float)count;
            proportions.Add(proportion);
        }
        // Sorts by share, largest first. Equal shares put the higher enum value first.
        proportions.Sort((one, two) =>
            {
                if(one.Proportion == two.Proportion)
                {
                    return -1 * one.Rarity.CompareTo(two.Rarity);
                }
                
                return -1 * one.Proportion.CompareTo(two.Proportion);
            });
        
        if(proportions.Count >= 2)
        {
            // The top two are ordered by rarity, not by share. With shares 0.5 and 0.3, dividing
            // by their sum 0.8 gives 0.625 and 0.375, and the rarity with the greater enum value
            // is primary even if it holds 0.375.
            primaryRarity = proportions[0].Rarity >= proportions[1].Rarity ? proportions[0] : proportions[1];
            secondaryRarity = proportions[0].Rarity >= proportions[1].Rarity ? proportions[1] : proportions[0];
            
            float total = primaryRarity.Proportion + secondaryRarity.Proportion;
            primaryRarity.Proportion /= total;
            secondaryRarity.Proportion /= total;
        }
        else if(proportions.Count == 1)
        {
            primaryRarity = proportions[0];
            // A single rarity fills the whole city, and there is no secondary.
            primaryRarity.Proportion = 1;
            secondaryRarity = null;
        }
        else
        {
            // An empty deck gives Bronze for every building.
            primaryRarity = new RarityProportion();
            primaryRarity.Rarity = Data.CardRarity.Bronze;
            primaryRarity.Proportion = 1;
            secondaryRarity = null;
        }
    }
}
