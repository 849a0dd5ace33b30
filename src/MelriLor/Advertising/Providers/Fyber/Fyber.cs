using UnityEngine;

namespace MelriLor.Advertising.Providers.Fyber
{
    /// <summary>
    /// The Fyber ad provider (BrandEngage videos). It owns the platform bridge and one video at a
    /// time; the FyberEventListener beside it receives the SDK's answers by name, and they move
    /// that video through Loading, Ready, Showing and Finished or Invalid.
    /// </summary>
    [RequireComponent(typeof(FyberEventListener))]
    public class Fyber : AdvertisingProvider
    {
        // The video status strings the SDK sends to VideoStatusChanged.
        private const string StatusCloseFinished = "CLOSE_FINISHED";
        private const string StatusCloseAborted  = "CLOSE_ABORTED";
        private const string StatusError         = "ERROR";

        /// <summary>The app's id at Fyber.</summary>
        public string AppId;
        /// <summary>The app's security token at Fyber.</summary>
        public string SecurityToken;

        private FyberPlatform m_platform = null;
        private FyberVideo    m_video    = null;

        /// <summary>Whether test ads are asked for (debug builds).</summary>
        public bool TestAds { get; set; }

        /// <summary>
        /// The first call starts the SDK; every call subscribes to the listener's events.
        /// </summary>
        public override void StartSession()
        {
            if (m_platform == null)
            {
                Initialise();
            }

            FyberEventListener.VideoRequestFinishedEvent += VideoRequestFinishedEvent;
            FyberEventListener.VideoStatusChangedEvent   += VideoStatusChangedEvent;
        }

        /// <summary>
        /// Only unsubscribes; the platform and the video are kept for the next StartSession.
        /// </summary>
        public override void EndSession()
        {
            FyberEventListener.VideoRequestFinishedEvent -= VideoRequestFinishedEvent;
            FyberEventListener.VideoStatusChangedEvent   -= VideoStatusChangedEvent;
        }

        private void Initialise()
        {
            TestAds = Debug.isDebugBuild;

            // The SDK sends its answers to the object of this name, where the listener sits.
            m_platform = new FyberPlatform(gameObject.name);
            // A null user id lets the SDK use its own id for the device.
            m_platform.Start(AppId, null, SecurityToken);
            m_platform.EnableLogging(TestAds);
        }

        /// <summary>The SDK's version, or null before the first session.</summary>
        public override string GetVersion()
        {
            return m_platform != null ? m_platform.GetVersion() : null;
        }

        /// <summary>Fyber shows no banners: null.</summary>
        public override Banner GetBanner(Banner.AdPosition position)
        {
            return null;
        }

        /// <summary>Fyber shows no interstitials: nothing to cache.</summary>
        public override void CacheInterstitial()
        {
        }

        /// <summary>Fyber shows no interstitials: null.</summary>
        public override Interstitial GetInterstitial()
        {
            return null;
        }

        /// <summary>
        /// Requests a new video unless one is loading, ready or showing. The video stays Loading
        /// until the SDK answers.
        /// </summary>
        public override void CacheVideo(string placement)
        {
            if (m_video != null
                && (m_video.State == Video.AdState.Loading
                    || m_video.State == Video.AdState.Ready
                    || m_video.State == Video.AdState.Showing))
            {
                return;
            }

            m_video = new FyberVideo(m_platform, TestAds);
            m_video.State = Video.AdState.Loading;
            m_platform.RequestVideo(placement);
        }

        /// <summary>
        /// The current video whatever its state (a Loading one is waited for), or null.
        /// </summary>
        public override Video GetVideo()
        {
            return m_video;
        }

        private void VideoRequestFinishedEvent(bool available)
        {
            Debug.Log(string.Format("[Fyber] Video request finished. Available: {0}", available));

            if (m_video != null && m_video.State == Video.AdState.Loading)
            {
                m_video.State = available ? Video.AdState.Ready : Video.AdState.Invalid;
            }
        }

        /// <summary>
        /// A closed video is Finished, and awarded only when watched to the end. An error while
        /// showing also finishes it, so the game gets its music and input back.
        /// </summary>
        private void VideoStatusChangedEvent(string status)
        {
            Debug.Log(string.Format("[Fyber] Video status: {0}", status));

            if (m_video == null || m_video.State != Video.AdState.Showing)
            {
                return;
            }

            switch (status)
            {
                case StatusCloseFinished:
                    m_video.AwardUser = true;
                    m_video.State = Video.AdState.Finished;
                    break;
                case StatusCloseAborted:
                    m_video.State = Video.AdState.Finished;
                    break;
                case StatusError:
                    m_video.SetError(status);
                    m_video.State = Video.AdState.Finished;
                    break;
            }
        }
    }
}
