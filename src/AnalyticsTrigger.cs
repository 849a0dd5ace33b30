/*
 * A MonoBehaviour whose public methods report UI navigation to the analytics layer. Each method
 * forwards to AnalyticsManager, passing a fixed label such as "HUDButtonTap" or
 * "InboxBannerButtonTap" when the entry point is implied by the method itself.
 */
using UnityEngine;
using MelriLor.Analytics;

public class AnalyticsTrigger : MonoBehaviour
{

    public void SendUISceneEvent(string scene)
    {
        // The name is slash-separated, so scene "Shop" gives "UI/Shop/Entered", which
        // KontagentPlatform.Send later splits into category "UI", subcategory "Shop" and event
        // name "Entered".
        AnalyticEvent analyticEvent = new AnalyticEvent("UI/" + scene + "/Entered");
        AnalyticsManager.AddCommonStatsToEvent(analyticEvent);
        analyticEvent.Send();
    }

    public void OnIAPStoreEnterFromSale()
    {
        AnalyticsManager.OnIAPStoreEnter("InboxBannerButtonTap");
    }

    public void OnIAPStoreEnter()
    {
        AnalyticsManager.OnIAPStoreEnter("HUDButtonTap");
    }

    public void OnIAPStoreExit()
    {
        AnalyticsManager.OnIAPStoreExit();
    }

    public void OnEnergyStoreEnter()
    {
        AnalyticsManager.OnEnergyStoreEnter("HUDButtonTap");
    }

    public void OnEnergyStoreExit()
    {
        AnalyticsManager.OnEnergyStoreExit();
    }

    public void OnCardStoreEnter(string scene)
    {
        AnalyticsManager.OnCardStoreEnter(scene);
    }

    public void OnCardStoreExit()
    {
        AnalyticsManager.OnCardStoreExit();
    }

    public void OnEnergyFriendRequest()
    {
        AnalyticsManager.OnEnergyRequested();
    }

    public void OnFacebookLogin()
    {
        AnalyticsManager.OnFacebookLogin();
    }

    public void OnWatchVideo(string scene)
    {
        AnalyticsManager.OnWatchVideo(scene);
    }

    public void OnInboxEnter()
    {
        AnalyticsManager.OnInboxEnter("HUDButtonTap");
    }
}
