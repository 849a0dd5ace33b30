/*
 * Keeps the game's server-driven configuration current. When the player logs in or services are
 * refreshed, LoadConfigs asks the remote config service for the latest payload and, alongside it,
 * downloads a JSON settings file into ConfigAS. A successful payload replaces ConfigGame, reloads
 * card tables, banner data and special-card data from the asset bundle, and picks up daily card
 * data. It then refreshes the store catalogue and raises OnRemoteConfigLoaded. The refresh timeout
 * and pcubedOperation limit repeat requests: a new fetch starts only when none is pending, and
 * only if nothing has loaded yet or the timeout has run out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Profile;
using Debug = UnityEngine.Debug;

public class RemoteConfigManager : PersistentObjectComponent<RemoteConfigManager>
{
    /// <summary>
    /// Intervals handed to the refresh Timeout: the long one is set after a good payload, and the
    /// short one after a failure so that a retry is allowed sooner.
    /// </summary>
    const float RefreshTimeSuccess = 300f;
    const float RefreshTimeFailure = 10f;
	
    const string RemoteConfigResourceName = "GameTest";
    const string SaleDataResourceName = "EventData";

    /// <summary>
    /// Stays empty until a payload is applied, and ShouldRefreshConfigs treats empty as never
    /// loaded. If the profile ignores the server payload it is never set, so every login or refresh
    /// event fetches again.
    /// </summary>
    public string ResourceName { get; private set; }
    
    public RemoteConfigGame     ConfigGame;

    public LTEBannerData        LTEBannerData;

    public DailyCardResource    DailyCardData;

    public static int RemoteConfigAppVersion { get; private set; }
    readonly int RemoteConfigVersionProd = 5;   // Remote config version number as we need separate configs for production vs testing
    readonly int RemoteConfigVersionTest = 7;   // so we can publish the config on the store then retrieve it more quickly on our test devices

    public Action OnRemoteConfigLoaded;

    public RemoteConfigAS   ConfigAS;
    
    RemoteConfigService    m_remoteService;

    Timeout m_refreshTimeout;

    /// <summary>
    /// Non-null while a config request is in flight; LoadConfigs refuses to start another until
    /// GotConfigs clears it.
    /// </summary>
    AsyncPCubedOperation<bool> pcubedOperation;

    void Awake()
    {
        RemoteConfigAppVersion = RemoteConfigVersionProd;
        
        ResourceName = string.Empty;

        m_refreshTimeout = new Timeout(RefreshTimeSuccess);

        m_remoteService = CoreObjectManager.ServiceManager.GetService<RemoteConfigService>();

        pcubedOperation = null;

        // Both events run LoadConfigs, and its own checks decide whether a fetch actually happens.
        MCTPCubedManager.OnPCubedLoggedIn       += LoadConfigs;
        MCTPCubedManager.OnPCubedRefreshServices += LoadConfigs;

        if( ConfigGame == null )
            Debug.LogError( "RemoteConfigGame is null, probably due to .meta files changing. Please relink the config and commit PersistentObjects." );

        if( ConfigAS == null )
            Debug.LogError( "RemoteConfigAS is null, probably due to .meta files changing. Please relink the config and commit PersistentObjects." );
    }
    
    public bool ShouldRefreshConfigs()
    {
        return PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn && ( ResourceName == string.Empty || m_refreshTimeout.HasExpired() );
    }

    public void LoadConfigs()
    {
        if( !ShouldRefreshConfigs() || pcubedOperation != null )
            return;

        //This is added due to the game config having to be on the default channel
        //A second app is then used for testing new payloads
		m_remoteService.AppVersionForConfigs = RemoteConfigAppVersion;

        pcubedOperation = m_remoteService.RequestLatestConfig( false, GotConfigs );
        // The ConfigAS download starts with every accepted request and runs on its own, whatever
        // the payload result turns out to be.
        StartCoroutine(RetreiveASConfig());
    }
    
    void GotConfigs( bool success )
    {
        // The time is recorded and the pending operation cleared on both success and failure,
        // before anything else runs, so the next LoadConfigs is gated only by the timeout.
        m_refreshTimeout.SaveTime();
        pcubedOperation = null;

        if( success )
        {
            RemoteConfigResource configResource = m_remoteService.GetResource( RemoteConfigResourceName );
            RemoteConfigResource saleConfigResource = m_remoteService.GetResource( SaleDataResourceName );

            var ProfileConfig = Profile.PlayerSettings.Instance.Config;

            // With IgnoreServerPayload set, the payload is fetched but not applied, yet the
            // catalogue update, the loaded state and OnRemoteConfigLoaded still follow.
            if( !ProfileConfig.IgnoreServerPayload )
            {
                RetrieveRemoteConfigs( configResource );
                RetrieveSaleConfigs( saleConfigResource );
            }

            MelriLor.Store.StoreManager.Instance.UpdateCatalogue();

            Debug.Log( "Payload loaded successfuly" );

            //This payload is a success so on another failure this being called 300 seconds in the future
            m_refreshTimeout.SetTimeout( RefreshTimeSuccess );

            OnlineState.Instance.PayloadLoaded();

            if( OnRemoteConfigLoaded != null )
                OnRemoteConfigLoaded();
        }
        else
        {
            m_refreshTimeout.SetTimeout( RefreshTimeFailure );
            Debug.LogWarning( "RemoteConfigService failed to download config successfully." );

            //This is an old state which is quite possibly no longer required
            //but just in case...
            OnlineState.Instance.PayloadFailed();
        }
    }
    
    private void RetrieveRemoteConfigs( RemoteConfigResource resource )
    {
        // The as-cast leaves ConfigGame null if the bundle has no RemoteConfigGame. The assets
        // loaded below are optional and replace current data only when present.
        RemoteConfigGame gameConfig = resource.Payload.assetBundle.LoadAsset("RemoteConfigGame", typeof(RemoteConfigGame)) as RemoteConfigGame;

        ResourceName = resource.Name;
        ConfigGame = gameConfig;
        Debug.Log( "Using Remote Config from server" );

        Data.Database dataBase = Data.Database.Instance;

        TextAsset attackCardsSpreadSheet = resource.Payload.assetBundle.LoadAsset< TextAsset >( "AttackCards" );
        if( attackCardsSpreadSheet != null )
        {
            // Reloading changes which card IDs GameReward and RewardHandler.Validate accept, since
            // both range-check against these tables' Count.
            dataBase.GetData<Data.AttackCardData>().Reload( attackCardsSpreadSheet );
            Debug.Log( "Reloaded AttackCards from server" );
        }

        TextAsset defenseCardsSpreadSheet = resource.Payload.assetBundle.LoadAsset<TextAsset>("DefenseCards");
        if (defenseCardsSpreadSheet != null)
        {
            dataBase.GetData<Data.DefenseCardData>().Reload(defenseCardsSpreadSheet);
            Debug.Log("Reloaded DefenseCards from server");
        }

        UnityEngine.Object ltePromotionData = resource.Payload.assetBundle.LoadAsset("LTEBannerData", typeof(LTEBannerData));
        if(ltePromotionData != null)
        {
            LTEBannerData = ltePromotionData as LTEBannerData;
            Debug.Log( "Loaded LTE Banner Data" );
        }

        SpecialCardData sc = resource.Payload.assetBundle.LoadAsset< SpecialCardData >("SpecialCardData");
        if (sc != null)
        {
            dataBase.GetData<Data.AttackCardData>().ReloadSpecialCardData(sc);
            dataBase.GetData<Data.DefenseCardData>().ReloadSpecialCardData(sc);
            Debug.Log( "Reloaded SpecialCardData from server" );
        }
    }

    private void RetrieveSaleConfigs( RemoteConfigResource resource )
    {
        if( resource == null ) return; //fine, as this isn't required all the time

        // Overwrites the name set by RetrieveRemoteConfigs; any non-empty name counts as loaded
        // for ShouldRefreshConfigs.
        ResourceName = resource.Name;

        var dailyCardData = resource.Payload.assetBundle.LoadAsset< DailyCardResource >("DailyCardData");
        // Unity's object truth test; a missing asset keeps the previous DailyCardData.
        if( dailyCardData )
            DailyCardData = dailyCardData;
    }

    /// <summary>
    /// Runs as a coroutine, and the yield waits for the download. Text that is not a JSON object
    /// only logs a warning and leaves ConfigAS as it was. Each key is optional, but a present value
    /// of the wrong type makes its cast throw, which ends the coroutine with the earlier keys
    /// already applied.
    /// </summary>
    IEnumerator RetreiveASConfig()
    {
        WWW www_ConfigAS = new WWW(ConfigAS.ConfigURL);
        yield return www_ConfigAS;

        Dictionary<string, object> json = JSON.Deserialise(www_ConfigAS.text) as Dictionary<string, object>;
        if (json == null)
        {
            Debug.LogWarning("RemoteConfigAS failed to download successfully.");
            yield break;
        }
        object configObject;
        if (json.TryGetValue("receipt_verification_url", out configObject))
        {
            ConfigAS.IAPReceiptVerificationURL = (string)configObject;
        }
        if (json.TryGetValue("dfp_active", out configObject))
        {
            ConfigAS.DFPActive = (bool)configObject;
        }
        if (json.TryGetValue("dfp_ad_unit_iphone", out configObject))
        {
            ConfigAS.DFPAdUnitIPhone = (string)configObject;
        }
        if (json.TryGetValue("dfp_ad_unit_ipad", out configObject))
        {
            ConfigAS.DFPAdUnitIPad = (string)configObject;
        }
        if (json.TryGetValue("dfp_ad_unit_android_phone", out configObject))
        {
            ConfigAS.DFPAdUnitAndroidPhone = (string)configObject;
        }
        if (json.TryGetValue("dfp_ad_unit_android_tablet", out configObject))
        {
            ConfigAS.DFPAdUnitAndroidTablet = (string)configObject;
        }
        Debug.Log("Loaded online RemoteConfigAS.");
    }
}
