/*
 * Builds the city from the player's defense deck, with one ResourceAsyncLoader per storey.
 * CreateCity works out the rarities, resets the queue and the pending-load count, and lets the
 * base class call CreateStorey for each storey; that call enqueues the storey's loader and starts
 * a load if one is needed. StoreyLoaded counts loads down. When the count reaches zero,
 * DisplayBuildings creates the queued storeys one by one, then shows the jumbotron and places
 * signage, which finally unloads unused assets. The city is rebuilt whenever the defense cards
 * change.
 */
using UnityEngine;
using System.Collections;
using Data;
using System.Collections.Generic;

[RequireComponent(typeof(ResourceAsyncLoader))]
public class AsyncCityBuilder : CityBuildingManager
{
    public Jumbotron Jumbotron;
    public CityBackgroundImage CityBackgroundImage;
    
    /// <summary>
    /// Enable async loading (on by default)
    /// </summary>
    public bool AsyncEnabled { get; set; }
    public int LoadCount { get; set; }

    public float LoadDelay = 0.01f;

    /// <summary>
    /// Storey loaders in the order CreateStorey met them. Storeys are created by taking loaders off
    /// the front, so creation keeps that order.
    /// </summary>
    private Queue<ResourceAsyncLoader> m_buildOrder;

    private RarityProportion PrimaryRarity { get; set; }
    private RarityProportion SecondaryRarity { get; set; }

    void OnEnable()
    {
        Profile.PlayerProfile.DefenseCards.OnCardsUpdated += this.OnCardsUpdated;
        this.AsyncEnabled = true;
    }

    void OnDisable()
    {
        Profile.PlayerProfile.DefenseCards.OnCardsUpdated -= this.OnCardsUpdated;
    }

    private void OnCardsUpdated()
    {
        this.CreateCity();
    }    

    public void Randomise()
    {
        // A new seed gives a new layout. Buildings and signage both reuse RandomSeed, so the same
        // seed reproduces the same city.
        this.RandomSeed = System.Environment.TickCount;
        this.CreateCity();
    }

    public void CreateCity()
    {
        this.AsyncEnabled = true;

        // calculate the rarity
        RarityProportion primaryRarity, secondaryRarity;

        var deck = Profile.PlayerProfile.DefenseCards.Deck;
        var rarityCount = EnvironmentRarity.GetRarityCount(deck);
        EnvironmentRarity.CalculateRarity(deck.Count, rarityCount, out primaryRarity, out secondaryRarity);

        this.PrimaryRarity = primaryRarity;
        this.SecondaryRarity = secondaryRarity;

        // get our K buildings for the level
        var buildingRarities = this.GetBuildingRarities(primaryRarity, secondaryRarity);

        // start the loading
        this.OnLoadStarted();

        // create buildings
        Random.seed = this.RandomSeed;
        // Buildings are generated under RandomSeed, set just above. The global generator is then
        // reseeded from the tick count so that later random use is not tied to the city seed.
        this.CreateBuildings(buildingRarities);
        Random.seed = System.Environment.TickCount;

        // load city background
        this.CityBackgroundImage.SetImage(primaryRarity);

        // hide jumbotron until the buildings are displayed
        this.Jumbotron.gameObject.SetActive(false);

        // display if we don't need to load anything
        if (this.LoadCount == 0)
        {
            // With nothing to load, no StoreyLoaded callback will arrive, so the display has to
            // start here.
            StartCoroutine(this.DisplayBuildings());
        }

    }

    protected override void CreateStorey(CityStoreyLocator storey, QualityBasedPrefabResource blockTemplate, Data.CardRarity rarity)
    {
        if (!AsyncEnabled)
        {
            base.CreateStorey(storey, blockTemplate, rarity);
            return;
        }

        // first check if we already have a loader!
        var loader = storey.GetComponent<ResourceAsyncLoader>();
        if (loader == null)
        {
            // add the loader to the storey            
            loader = storey.gameObject.AddComponent<ResourceAsyncLoader>();
            loader.CopyFrom(this.GetComponent<ResourceAsyncLoader>());

        }        
        // Automatic unloading and replacement are both turned off. The builder creates each object
        // itself through CreateObject and unloads unused assets once, in OnLoadComplete.
        loader.AutoUnloadUnused = false;

        //Check if any override exists.
        var ovveriddenBlock = storey.GetOverride(rarity);
        if (ovveriddenBlock != null && ovveriddenBlock.IsValid())
            blockTemplate = ovveriddenBlock;
        
        loader.ResourcePath = blockTemplate.ResourcePath;
        loader.AutoReplace = false;

        // enqueue the resource
        this.m_buildOrder.Enqueue(loader);
        // Every storey is enqueued, but only loaders that need a new load are counted. The rest
        // are created when DisplayBuildings drains the queue.
        if (loader.RequiresReload)
        {
            // set the count
            this.LoadCount++;

            // start the resource load
            loader.OnResourceLoaded -= this.StoreyLoaded;
            // Removing the handler before adding it keeps it attached once, even when a loader is
            // reused across rebuilds.
            loader.OnResourceLoaded += this.StoreyLoaded;
            loader.LoadResourceAsync();
        }
    }

    private void ClearStorey(CityStoreyLocator storey)
    {
        var loader = storey.GetComponent<ResourceAsyncLoader>();
        loader.ResourcePath = string.Empty;
        loader.LoadResourceAsync();
    }

    /// <summary>
    /// Example: with three pending loads, each of the first two completions creates its storey only
    /// if that storey is at the head of the queue. The third brings LoadCount to 0 and starts
    /// DisplayBuildings for everything still queued.
    /// </summary>
    private void StoreyLoaded(ResourceAsyncLoader loader, GameObject result)
    {
        loader.OnResourceLoaded -= this.StoreyLoaded;

        // decrement the load count
        this.LoadCount--;

        if (this.LoadCount == 0)
        {
            this.StartCoroutine(this.DisplayBuildings());
        }
        else if (this.m_buildOrder.Count > 0 && this.m_buildOrder.Peek() == loader)
        {
            // Only the head of the queue is created early, so storeys still appear in build order.
            // A storey that loads out of turn waits for the display pass.
            this.m_buildOrder.Dequeue();
            loader.OnObjectReplaced -= this.StoreyCreated;
            loader.OnObjectReplaced += this.StoreyCreated;
            loader.CreateObject();
        }
    }

    private IEnumerator DisplayBuildings()
    {
        while (this.m_buildOrder.Count > 0)
        {
            var loader = this.m_buildOrder.Dequeue();
            loader.OnObjectReplaced -= this.StoreyCreated;
            loader.OnObjectReplaced += this.StoreyCreated;
            loader.CreateObject();
            yield return new WaitForSeconds(this.LoadDelay);
        }
        
        this.Jumbotron.Load();
        this.Jumbotron.gameObject.SetActive(true);

        this.CreateSignage(this.PrimaryRarity.Rarity);
    }


    private void StoreyCreated(ResourceAsyncLoader loader, GameObject result)
    {
        result.transform.SetAsFirstSibling();

        var storey = loader.GetComponent<CityStoreyLocator>();
        storey.Block = result;

        loader.OnObjectReplaced -= this.StoreyCreated;

        // For storeys with signage disabled, the SignLocator components under the storey are
        // destroyed. Only the components are removed, not their game objects.
        if (!storey.EnableSignage)
        {
            var signed = storey.GetComponentsInChildren<SignLocator>();
            foreach (var sign in signed)
            {
                Destroy(sign);
            }
        }
    }

    protected override void CreateSignage(Data.CardRarity rarity)
    {
        if (!AsyncEnabled)
        {
            base.CreateSignage(rarity);
            return;
        }

        // reseed the randomiser since Unity's async loader messes with the order of execution
        Random.seed = this.RandomSeed;
        // Signage is seeded with the same RandomSeed as the buildings, so its placement repeats
        // even though the async callbacks run at varying times.
        base.CreateSignage(rarity);
        Random.seed = System.Environment.TickCount;

        this.OnLoadComplete();
    }

    private void OnLoadStarted()
    {
        this.m_buildOrder = new Queue<ResourceAsyncLoader>();
        this.LoadCount = 0;
    }

    private void OnLoadComplete()
    {
        // unload to free memory
        Resources.UnloadUnusedAssets();
    }    
}
