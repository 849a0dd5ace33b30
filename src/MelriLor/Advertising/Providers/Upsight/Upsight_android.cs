using MiniJSON;
using MelriLor.Store;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Advertising.Providers.Upsight
{
    /// <summary>
    /// Android bridge to the Java plugin. Every call returns early off Android, so m_plugin is only
    /// used where the constructor has set it.
    /// </summary>
    public class Upsight_Android : UpsightPlatform
    {
        private AndroidJavaObject m_plugin;

        /// <summary>
        /// Sent to the plugin as an int, so order matters: Unset 0, Bought 1, Cancelled 2, Invalid
        /// 3, Owned 4, Error 5.
        /// </summary>
        public enum UpsightAndroidPurchaseResolution
        {
            Unset,
            Bought,
            Cancelled,
            Invalid,
            Owned,
            Error
        }

        public Upsight_Android()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            UpsightManager.noop();

            // Only the class handle is disposed. The plugin instance in m_plugin stays alive for
            // this object's lifetime.
            using (var pluginClass = new AndroidJavaClass("com.upsight.unity.UpsightPlugin"))
            {
                m_plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
            }
        }

        public override void SetLogLevel(UpsightPlatform.UpsightLogLevel logLevel)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            // The plugin receives the enum name, for example "DEBUG", not its number.
            m_plugin.Call("setLogLevel", logLevel.ToString());
        }

        /// <returns>The plugin version.</returns>
        public override string GetPluginVersion()
        {
            // Returned on every non-Android platform, not only in the editor.
            if (Application.platform != RuntimePlatform.Android)
                return "UnityEditor";

            return m_plugin.Call<string>("getPluginVersion");
        }

        /// <summary>
        /// Initializes the Upsight SDK with the specified appToken and appSecret.
        /// </summary>
        public override void Init(string appToken, string appSecret, string gcmProjectNumber = null)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            m_plugin.Call("init", appToken, appSecret, gcmProjectNumber);
        }

        /// <summary>
        /// Tracks an app open event and gets basic response info from Decision Engine, updates metadata accordingly.
        /// </summary>
        public override void RequestAppOpen()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            m_plugin.Call("requestAppOpen");
        }

        /// <summary>
        /// Tracks an content request event, gets fully baked creative from Decision Engine, and displays the content
        /// immediately or when ready.
        /// </summary>
        /// <param name="placementId">Placement slot id.</param>
        /// <param name="showsOverlayImmediately">True if the content should be shown immediately.</param>
        /// <param name="shouldAnimate">True if the content should be animated when show.</param>
        /// <param name="dimensions">Optional dimensions to target specific parameters for the content.</param>
        public override void SendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate = true, Dictionary<string, object> dimensions = null)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            // Null dimensions are passed to the plugin as a null Java object.
            AndroidJavaObject javaDimensions = DictionaryToJavaHashMap(dimensions);

            m_plugin.Call("sendContentRequest", placementId, showsOverlayImmediately, shouldAnimate, javaDimensions);
        }

        /// <summary>
        /// The dictionary is serialised with MiniJSON and parsed back by the Java JSON parser in
        /// simple mode. A null dictionary returns null and creates no Java objects.
        /// </summary>
        private AndroidJavaObject DictionaryToJavaHashMap (Dictionary<string, object> dictionary)
        {
             AndroidJavaObject javaDimensions = null;

             if (dictionary != null)
             {
                 var parserClass = new AndroidJavaClass("net.minidev.json.parser.JSONParser");
                 int mode = parserClass.GetStatic<int>("MODE_JSON_SIMPLE");
                 string dimensionsString = MiniJSON.Json.Serialize(dictionary);
                 var parser = new AndroidJavaObject("net.minidev.json.parser.JSONParser", mode);
                 javaDimensions = parser.Call<AndroidJavaObject>("parse", dimensionsString);
             }

        	return javaDimensions;
        }

		/// <summary>
		/// Tracks an content pre-loading event, gets fully baked creative from Decision Engine, and display the content later when
		/// <seealso cref="SendContentRequest"/> is called with the same placement slot id.
		/// </summary>
		/// <param name="placementId">Placement slot id.</param>
		/// <param name="dimensions">Optional dimensions to target specific parameters for the content.</param>
		public override void PreloadContentRequest(string placementId, Dictionary<string, object> dimensions = null)
		{
            if (Application.platform != RuntimePlatform.Android)
                return;

            AndroidJavaObject javaDimensions = DictionaryToJavaHashMap(dimensions);

            m_plugin.Call("preloadContentRequest", placementId, javaDimensions);
		}


        /// <summary>
        /// Requests badging metadata.
        /// </summary>
        /// <param name="placementId">Placement slot ID.</param>
        public override void GetContentBadgeNumber(string placementId)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

             m_plugin.Call("sendMetadataRequest", placementId);
        }

        /// <summary>
        /// Gets the opt out status for the user.
        /// </summary>
        /// <returns>True for user opt out, false for opt in.</returns>
        public override bool GetOptOutStatus()
        {
            if (Application.platform != RuntimePlatform.Android)
                return false;

            return m_plugin.Call<bool>("getOptOutStatus");
        }

        /// <summary>
        /// Sets the opt out status for the user.
        /// </summary>
        /// <param name="optOutStatus">True to opt the user out, false to opt the user in</param>
        public override void SetOptOutStatus(bool optOutStatus)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            m_plugin.Call("setOptOutStatus", optOutStatus);
        }

        /// <summary>
        /// Track IAP transaction via Upsight SDK.
        /// </summary>
        public override void TrackInAppPurchase(StoreProduct product, float usdPrice, Upsight.TrackPurchaseResult result, Transaction transaction = null)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            // The float keeps its exact binary value, so 0.99f arrives as about 0.990000009536743.
            double priceUSD = System.Convert.ToDouble(usdPrice);

            string storeName = StoreManager.Store.ToString();

            // Without a transaction, an id such as "gems_order_123456" is built. The random part
            // lies in [0, int.MaxValue), so ids are not guaranteed unique.
            string orderId = transaction != null ? transaction.TransactionId : product.name + "_order_" + Random.Range(0, int.MaxValue);

            // Stays 0, which is Unset, for any result outside the three cases below.
            int purchaseResult = 0;
            switch(result)
            {
                case Upsight.TrackPurchaseResult.Success:
                    purchaseResult = (int)UpsightAndroidPurchaseResolution.Bought;
                    break;

                case Upsight.TrackPurchaseResult.Failed:
                    purchaseResult = (int)UpsightAndroidPurchaseResolution.Error;
                    break;

                case Upsight.TrackPurchaseResult.Cancelled:
                    purchaseResult = (int)UpsightAndroidPurchaseResolution.Cancelled;
                    break;
            }

            // The quantity is always reported as 1.
            m_plugin.Call("trackInAppPurchase", product.PurchaseInformation.ProductIdentifier, 1, purchaseResult, priceUSD, orderId, storeName);
        }

        /// <summary>
        /// Report custom event via Upsight SDK to receive campaigns and track engagement.
        /// </summary>
        /// <param name="properties">Custom property dictionary.</param>
        public override void ReportCustomEvent(Dictionary<string, object> properties)
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            string jsonProperties = MiniJSON.Json.Serialize(properties);

            m_plugin.Call("reportCustomEvent", jsonProperties);
        }

        /// <summary>
        /// Opts the current device in for push notifications.
        /// </summary>
        public override void RegisterForPushNotifications()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            m_plugin.Call("registerForPushNotifications");
        }

        /// <summary>
        /// Opts the current device out of receiving push notifications.
        /// </summary>
        public override void DeregisterForPushNotifications()
        {
            if (Application.platform != RuntimePlatform.Android)
                return;

            m_plugin.Call("deregisterForPushNotifications");
        }

        /// <summary>
        /// Sets whether the SDK should display a content request with the Upsight placementId in the push notification.
        /// </summary>
        /// <param name="shouldOpen">True to display content on receiving a push, else false.</param>
        public override void SetShouldOpenContentRequestsFromPushNotifications(bool shouldOpen)
        {
        }

        /// <summary>
        /// Sets whether the SDK should open a URL found in the push notification payload.
        /// </summary>
        /// <param name="shouldOpen">True to open URL on receiving a push, else false.</param>
        public override void SetShouldOpenUrlsFromPushNotifications(bool shouldOpen)
        {
        }
    }
}
