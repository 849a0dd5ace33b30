using System.Collections.Generic;
using MelriLor.Store;

namespace MelriLor.Advertising.Providers.Upsight
{
    /// <summary>
    /// Base bridge with empty defaults. Platform-specific subclasses override the calls they
    /// support.
    /// </summary>
    public class UpsightPlatform
    {
        /// <summary>
        /// Upsight_Android sends the member name as a string to the native plugin, so renaming a
        /// member changes what the plugin receives.
        /// </summary>
        public enum UpsightLogLevel
        {
            // Suppress all log output.
            SUPPRESS,

            // Log everything.
            VERBOSE,

            // Log debug info and above.
            DEBUG,

            // Log info, warnings, errors, and asserts.
            INFO,

            // Log warnings, errors, and asserts.
            WARN,

            // Log errors and asserts.
            ERROR,

            // Only log asserts.
            ASSERT,
        }

        /// <summary>
        /// The default does nothing; a subclass must override this for the level to reach the SDK.
        /// </summary>
        public virtual void SetLogLevel(UpsightLogLevel logLevel)
        {
        }

        /// <returns>The plugin version.</returns>
        public virtual string GetPluginVersion()
        {
            // The base version is null, and so is any caller that does not override it.
            return null;
        }

        /// <summary>
        /// Initializes the Upsight SDK with the specified appToken and appSecret.
        /// </summary>
        public virtual void Init(string appToken, string appSecret, string gcmProjectNumber = null)
        {
        }

        /// <summary>
        /// Tracks an app open event and gets basic response info from Decision Engine, updates metadata accordingly.
        /// </summary>
        public virtual void RequestAppOpen()
        {
        }

        /// <summary>
        /// Tracks an content request event, gets fully baked creative from Decision Engine, and displays the content
        /// immediately or when ready.
        /// </summary>
        /// <param name="placementId">Placement slot id.</param>
        /// <param name="showsOverlayImmediately">True if the content should be shown immediately.</param>
        /// <param name="shouldAnimate">True if the content should be animated when show.</param>
        /// <param name="dimensions">Optional dimensions to target specific parameters for the content.</param>
        public virtual void SendContentRequest(string placementId, bool showsOverlayImmediately, bool shouldAnimate = true, Dictionary<string, object> dimensions = null)
        {
        }

        /// <summary>
        /// Tracks an content pre-loading event, gets fully baked creative from Decision Engine, and display the content later when
        /// <seealso cref="SendContentRequest"/> is called with the same placement slot id.
        /// </summary>
        /// <param name="placementId">Placement slot id.</param>
        /// <param name="dimensions">Optional dimensions to target specific parameters for the content.</param>
        public virtual void PreloadContentRequest(string placementId, Dictionary<string, object> dimensions = null)
        {
        }


        /// <summary>
        /// Requests badging metadata.
        /// </summary>
        /// <param name="placementId">Placement slot ID.</param>
        public virtual void GetContentBadgeNumber(string placementId)
        {
        }

        /// <summary>
        /// Gets the opt out status for the user.
        /// </summary>
        /// <returns>True for user opt out, false for opt in.</returns>
        public virtual bool GetOptOutStatus()
        {
            // The base class always reports the user as opted in.
            return false;
        }

        /// <summary>
        /// Sets the opt out status for the user.
        /// </summary>
        /// <param name="optOutStatus">True to opt the user out, false to opt the user in</param>
        public virtual void SetOptOutStatus(bool optOutStatus)
        {
        }

        /// <summary>
        /// Report custom event via Upsight SDK to receive campaigns and track engagement.
        /// </summary>
        /// <param name="properties">Custom property dictionary.</param>
        public virtual void ReportCustomEvent(Dictionary<string, object> properties)
        {
        }

        /// <summary>
        /// Track IAP transaction via Upsight SDK.
        /// </summary>
        public virtual void TrackInAppPurchase(StoreProduct product, float usdPrice, Upsight.TrackPurchaseResult result, Transaction transaction = null)
        {
        }

        /// <summary>
        /// Opts the current device in for push notifications.
        /// </summary>
        public virtual void RegisterForPushNotifications()
        {
        }

        /// <summary>
        /// Opts the current device out of receiving push notifications.
        /// </summary>
        public virtual void DeregisterForPushNotifications()
        {
        }

        /// <summary>
        /// Sets whether the SDK should display a content request with the Upsight placementId in the push notification.
        /// </summary>
        /// <param name="shouldOpen">True to display content on receiving a push, else false.</param>
        public virtual void SetShouldOpenContentRequestsFromPushNotifications(bool shouldOpen)
        {
        }

        /// <summary>
        /// Sets whether the SDK should open a URL found in the push notification payload.
        /// </summary>
        /// <param name="shouldOpen">True to open URL on receiving a push, else false.</param>
        public virtual void SetShouldOpenUrlsFromPushNotifications(bool shouldOpen)
        {
        }
    }
}
