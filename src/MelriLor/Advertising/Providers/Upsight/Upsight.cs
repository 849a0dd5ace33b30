/*
 * Wraps the Upsight SDK as an advertising provider that serves interstitials only; banners and
 * videos return null and video caching does nothing. Initialise picks the settings for the running
 * platform, creates the platform bridge and makes one interstitial per configured placement id.
 * CacheInterstitial asks the SDK to preload slots, and the UpsightManager events later move each
 * slot's State to Ready, Showing, Finished or Invalid, matched by placement id. GetInterstitial
 * hands out a Ready slot, and its Show sends the content request. The static purchase and push
 * helpers go through the instance stored after a successful initialisation and do nothing before
 * it.
 */
using System.Collections.Generic;
using MiniJSON;
using MelriLor.Core;
using MelriLor.Store;
using UnityEngine;

namespace MelriLor.Advertising.Providers.Upsight
{
    /// <summary>
    /// An ad for one placement slot; its State is changed both by Show and by the provider's event
    /// handlers, which find it by Slot.
    /// </summary>
    public class UpsightInterstitial : Interstitial
    {
        public string Slot { get; private set; }
        private Upsight m_provider;

        public UpsightInterstitial(Upsight provider, string slotId, bool testAds)
        {
            Provider = "Upsight";
            TestAd = testAds;
            m_provider = provider;

            Slot = slotId;
        }

        /// <summary>
        /// Only a Ready ad can be shown, and it moves to Showing before the request is sent, so a
        /// second Show call returns false. The result is whatever ShowInterstitial returns.
        /// </summary>
        public override bool Show()
        {
            if (State == AdState.Ready)
            {
                State = AdState.Showing;
                return m_provider.ShowInterstitial(Slot);
            }
            return false;
        }

        /// <summary>
        /// Lets the provider's failure handlers record the SDK error text on this ad.
        /// </summary>
        public void SetError(string error)
        {
            Error = error;
        }

        public override string ToString()
        {
            return string.Format("<Interstitial>\n Provider: {0}\n TestAd: {1}\n State: {2}\n", Provider, TestAd.ToString(), State.ToString());
        }
    }

    public class Upsight : AdvertisingProvider
    {
        [System.Serializable]
        public class UpsightSettings
        {
            public string AppToken;
            public string AppSecret;
            public string gcmProjectNumber;

            public List<string> AdPlacementIds = new List<string>();
        }

        public enum TrackPurchaseResult
        {
            Success,
            Failed,
            Cancelled
        }

        public UpsightSettings UpsightSettingsIPhone;
        public UpsightSettings UpsightSettingsAndroid;

        /// <summary>
        /// Stays null until Initialise succeeds; the caching and showing paths call through it
        /// without a null check.
        /// </summary>
        private UpsightPlatform m_platform = null;

        public bool TestAds { get; set; }

        /// <summary>
        /// One entry per placement id, in settings-list order; GetInterstitialBySlotIndex relies on
        /// this order.
        /// </summary>
        private List<UpsightInterstitial> m_interstitials = new List<UpsightInterstitial>();
        private List<string> m_adPlacementIds = new List<string>();

        private bool m_isInitialised;

        /// <summary>
        /// Set only after a successful Initialise; the static helpers below return silently while
        /// it is null.
        /// </summary>
        private static Upsight s_instance;

        /// <summary>
        /// The first call initialises, and later calls only re-request an app open. Every call
        /// subscribes the event handlers, and each EndSession call removes one subscription of
        /// each.
        /// </summary>
        public override void StartSession()
        {
            if (!m_isInitialised)
            {
                // A failed Initialise leaves m_isInitialised false, so the next StartSession tries
                // again.
                m_isInitialised = Initialise();
                if (m_isInitialised)
                {
                    s_instance = this;
                }
            }
            else
            {
                if (m_platform != null)
                {
                    m_platform.RequestAppOpen();
                }
            }

            UpsightManager.openRequestSucceededEvent += OpenRequestSucceededEvent;
            UpsightManager.openRequestFailedEvent += OpenRequestFailedEvent;

            UpsightManager.contentWillDisplayEvent += ContentWillDisplayEvent;
            UpsightManager.contentDidDisplayEvent += ContentDidDisplayEvent;
            UpsightManager.contentRequestLoadedEvent += ContentRequestLoadedEvent;
            UpsightManager.contentRequestFailedEvent += ContentRequestFailedEvent;

            UpsightManager.contentPreloadSucceededEvent += ContentPreloadSucceededEvent;
            UpsightManager.contentPreloadFailedEvent += ContentPreloadFailedEvent;

            UpsightManager.contentDismissedEvent += ContentDismissedEvent;
        }

        public override void EndSession()
        {
            UpsightManager.openRequestSucceededEvent -= OpenRequestSucceededEvent;
            UpsightManager.openRequestFailedEvent -= OpenRequestFailedEvent;

            UpsightManager.contentWillDisplayEvent -= ContentWillDisplayEvent;
            UpsightManager.contentDidDisplayEvent -= ContentDidDisplayEvent;
            UpsightManager.contentRequestLoadedEvent -= ContentRequestLoadedEvent;
            UpsightManager.contentRequestFailedEvent -= ContentRequestFailedEvent;

            UpsightManager.contentPreloadSucceededEvent -= ContentPreloadSucceededEvent;
            UpsightManager.contentPreloadFailedEvent -= ContentPreloadFailedEvent;

            UpsightManager.contentDismissedEvent -= ContentDismissedEvent;
        }

        public bool Initialise()
        {
            // iOS uses the iPhone settings; every other platform, including the editor, uses the
            // Android settings.
            UpsightSettings settings = Application.platform == RuntimePlatform.IPhonePlayer
                                                                        ? UpsightSettingsIPhone
                                                                        : UpsightSettingsAndroid;
            // An empty token or secret returns false before any state is touched.
            if (string.IsNullOrEmpty(settings.AppToken) || string.IsNullOrEmpty(settings.AppSecret))
            {
                return false;
            }


            // Debug builds get test ads and debug-level SDK logging; other builds suppress SDK
            // logs.
            TestAds = Debug.isDebugBuild;

            m_adPlacementIds.AddRange(settings.AdPlacementIds);

            m_platform = new Upsight_Android();
            m_platform.Init(settings.AppToken, settings.AppSecret, settings.gcmProjectNumber);
            m_platform.RequestAppOpen();

            m_platform.SetLogLevel(TestAds ? UpsightPlatform.UpsightLogLevel.DEBUG : UpsightPlatform.UpsightLogLevel.SUPPRESS);

            for (int i = 0; i < m_adPlacementIds.Count; i++)
            {
                m_interstitials.Add(new UpsightInterstitial(this, m_adPlacementIds[i], TestAds));
            }


            return true;
        }

        public override string GetVersion()
        {
            return null;
        }

        public override Banner GetBanner(Banner.AdPosition position)
        {
            return null;
        }

        /// <summary>
        /// Preloads only slots that are Unset or Finished; Ready, Showing and Invalid slots are
        /// logged and skipped. The outcome arrives later through the preload events, so an Invalid
        /// slot is not preloaded again here.
        /// </summary>
        public override void CacheInterstitial()
        {
            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.State == Interstitial.AdState.Unset
                    || interstitial.State == Interstitial.AdState.Finished)
                {
                    m_platform.PreloadContentRequest(interstitial.Slot);
                }
                else
                { 
                    Log.Debug(string.Format("PH-Slot:{0}]: Interstitial could not be cached. Ad State: " + interstitial.State.ToString() + "\n", interstitial.Slot));          
                }
            }
        }

        /// <summary>
        /// Returns the first Ready slot in list order, or null when none is Ready.
        /// </summary>
        public override Interstitial GetInterstitial()
        {
            for (int i = 0; i < m_interstitials.Count; i++)
            {
                if (m_interstitials[i].State == Interstitial.AdState.Ready)
                {
                    return m_interstitials[i];
                }
            }
            return null;
        }

        /// <summary>
        /// slotIndex is a position in the full list, counting slots that are not Ready. For
        /// example, with slots A, B and C and index 1, it returns B only if B is Ready, otherwise
        /// null; it never falls back to another slot.
        /// </summary>
        public Interstitial GetInterstitialBySlotIndex(int slotIndex)
        {
            int i = 0;

            foreach(UpsightInterstitial inter in m_interstitials)
            {	         
                if (inter.State == Interstitial.AdState.Ready && i == slotIndex)
				{
					return inter;
				}
                i++;
            }
            return null;
        }

        /// <summary>
        /// Sends the request with the overlay shown immediately so the preloaded content appears.
        /// It returns true at once because success or failure is reported later through the display
        /// and failure events.
        /// </summary>
        public bool ShowInterstitial(string slot)
        {          
			m_platform.SendContentRequest(slot, true);
           
            return true;
        }

        public override void CacheVideo(string placement)
        {

        }

        public override Video GetVideo()
        {
            return null;
        }


        /// <summary>
        /// Forwards to the platform bridge, which maps the result to the SDK's purchase resolution.
        /// </summary>
        public static void TrackInAppPurchase(StoreProduct product, float usdPrice, TrackPurchaseResult result, Transaction transaction = null)
        {
            if (s_instance == null)
                return;

            s_instance.m_platform.TrackInAppPurchase(product, usdPrice, result, transaction);
        }

        public static void RegisterForPushNotifications()
        {
            if (s_instance == null)
                return;


            bool registerForNotifications = false;
            registerForNotifications = true;


            if (registerForNotifications)
            {
                Debug.Log("[ Upsight ] Attempting to register device for push notifications");
                s_instance.m_platform.RegisterForPushNotifications();
            }
        }

        /// <summary>
        /// The same flag controls both opening content and opening URLs from push notifications.
        /// </summary>
        public static void EnablePushNotificationContent(bool enable)
        {
            if (s_instance == null)
                return;
            
            s_instance.m_platform.SetShouldOpenContentRequestsFromPushNotifications( enable );
            s_instance.m_platform.SetShouldOpenUrlsFromPushNotifications(enable);
        }

        public override string ToString()
        {
            if (m_platform != null)
            { 
                // GetVersion returns null here, so the version part of the text is left empty.
                return string.Format("[ Upsight ] \n{0} \nVersion: {1}", m_platform.ToString(), GetVersion());
            }
            else
            { 
                return string.Format("[ Upsight ] Platform not initialised.");
            }
        }

        private void OpenRequestSucceededEvent(Dictionary<string, object> dict)
        {
            Debug.Log(string.Format("[Upsight] Request app open succeeded"));
        }

        /// <summary>
        /// An app-open failure marks every slot Invalid and stores the error on each. After that,
        /// GetInterstitial returns nothing unless a later preload success sets a slot Ready again.
        /// </summary>
        private void OpenRequestFailedEvent(string error)
        {
            Debug.Log(string.Format("[Upsight] Request app open failed: {0}", error));
            foreach(Interstitial inter in m_interstitials)
            {
                inter.State = Interstitial.AdState.Invalid;
                ((UpsightInterstitial)inter).SetError(error);
            }
        }

        /// <summary>
        /// This handler and those below update only the first interstitial whose Slot matches the
        /// event's placement, then return; events for unknown placements change nothing.
        /// </summary>
        private void ContentWillDisplayEvent(string placementId)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Content will display event", placementId));

            foreach(UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placementId)
                {
                    interstitial.State = Interstitial.AdState.Showing;
                    return;
                }
            }
        }

        /// <summary>
        /// Finished lets CacheInterstitial preload this slot again.
        /// </summary>
        private void ContentDidDisplayEvent(string placementId)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Did display event.", placementId));
            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placementId)
                {
                    interstitial.State = Interstitial.AdState.Finished;
                    return;
                }
            }
        }

        /// <summary>
        /// Only logs; the slot's State is not changed here.
        /// </summary>
        private void ContentRequestLoadedEvent(string placement)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Request loaded event.", placement));
        }

        /// <summary>
        /// A failed content request marks the slot Invalid, and CacheInterstitial does not preload
        /// Invalid slots.
        /// </summary>
        private void ContentRequestFailedEvent(string placement, string error)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Request failed event.", placement));

            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placement)
                {
                    interstitial.State = Interstitial.AdState.Invalid;
                    interstitial.SetError(error);
                    return;
                }
            }
        }

        /// <summary>
        /// This is the only handler that sets Ready, which makes the slot available to
        /// GetInterstitial.
        /// </summary>
        private void ContentPreloadSucceededEvent(string placement)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Preload content success.", placement));

            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placement)
                {
                    interstitial.State = Interstitial.AdState.Ready;
                    return;
                }
            }
        }

        private void ContentPreloadFailedEvent(string placement, string error)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Preload failed with error:{1}.", placement, error));

            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placement)
                {
                    interstitial.State = Interstitial.AdState.Invalid;
                    interstitial.SetError(error);
                    return;
                }
            }
        }

        /// <summary>
        /// Dismissal marks the slot Finished, the same as did-display, so either event makes it
        /// eligible for caching again.
        /// </summary>
        private void ContentDismissedEvent(string placement, string dismissType)
        {
            Debug.Log(string.Format("[PH-Slot:{0}] Content dismissed. Dismiss type:{1}", placement, dismissType));

            foreach (UpsightInterstitial interstitial in m_interstitials)
            {
                if (interstitial.Slot == placement)
                {
                    interstitial.State = Interstitial.AdState.Finished;
                    return;
                }
            }
        }
    }
}
