/*
 * On Start, reads the defense deck and derives a primary and a secondary rarity from its cards. It
 * then applies the primary rarity's sky texture and background billboard texture, and builds the
 * city from the same deck and rarities. The billboard texture is stored in BillboardTexture and
 * also pushed to Billboard when that is already set. The jumbotron is loaded last.
 */
using UnityEngine;

/// <summary>
/// Provides loading and access for the environment.
/// </summary>
public class EnvironmentManager : MonoBehaviour 
{
    [Header("Sky")]
    public MeshRenderer Sky;
    public ResourcesObject CommonSky;
    public ResourcesObject UncommonSky;
    public ResourcesObject RareSky;
    public ResourcesObject SuperRareSky;
    
    [Header("Background Buildings Billboard")]
    public ResourcesObject CommonBuildingBillboard;
    public ResourcesObject UncommonBuildingBillboard;
    public ResourcesObject RareBuildingBillboard;
    public ResourcesObject SuperRareBuildingBillboard;

    [Header("Jumbotron")]
    public Jumbotron Jumbotron;

    [Header("City")]
    public CityBuildingManager CityBuildings;

    /// <summary>
    /// Gets the buildings billboard manager at runtime.
    /// </summary>
    public CityBuildingBillboards Billboard { get; set; }
    
    /// <summary>
    /// Gets the buildings billboard texture.
    /// </summary>
    public Texture BillboardTexture { get; private set; }
    private RarityProportion PrimaryRarity { get; set; }
    private RarityProportion SecondaryRarity { get; set; }
    
    void Start()
    {
        var list = GameContext.Instance.DefenseDeck.Deck;
        RarityProportion primary, secondary;
        
        var rarityCounts = EnvironmentRarity.GetRarityCount(list);
        EnvironmentRarity.CalculateRarity(list.Count, rarityCounts, out primary, out secondary);
        
        this.PrimaryRarity = primary;
        this.SecondaryRarity = secondary;
        
        // PrimaryRarity is never null here, because CalculateRarity falls back to Bronze at
        // proportion 1 for an empty deck.
        CreateEnvironment(PrimaryRarity.Rarity);
        
        // Passing the deck as cards means the city's random seed comes from the sorted card IDs,
        // not from RandomSeed, so the same deck rebuilds the same city.
        CityBuildings.CreateCity(list, this.PrimaryRarity, this.SecondaryRarity);
        this.Jumbotron.Load();
    }
    
    private void CreateEnvironment(Data.CardRarity rarity)
    {
        Texture billboardTexture = null;
        switch(rarity)
        {
        case Data.CardRarity.Bronze:
            Sky.material.mainTexture = CommonSky.LoadAs<Texture>(true);
            billboardTexture = CommonBuildingBillboard.LoadAs<Texture>(true);
            break;
        case Data.CardRarity.Silver:
            Sky.material.mainTexture = UncommonSky.LoadAs<Texture>(true);
            billboardTexture = UncommonBuildingBillboard.LoadAs<Texture>(true);
            break;
        case Data.CardRarity.Gold:
            Sky.material.mainTexture = RareSky.LoadAs<Texture>(true);
            billboardTexture = RareBuildingBillboard.LoadAs<Texture>(true);
            break;
        case Data.CardRarity.Diamond:
            Sky.material.mainTexture = SuperRareSky.LoadAs<Texture>(true);
            billboardTexture = SuperRareBuildingBillboard.LoadAs<Texture>(true);
            break;
        // Any rarity outside the four leaves the sky texture unchanged and BillboardTexture null,
        // and nothing is pushed to Billboard.
        default:
            break;
        }

        this.BillboardTexture = billboardTexture;

        // If the building billboard manager has already queried the texture, we can update.
        if(billboardTexture != null && this.Billboard != null)
        {
            this.Billboard.SetTexture(billboardTexture);
        }
    }
}
