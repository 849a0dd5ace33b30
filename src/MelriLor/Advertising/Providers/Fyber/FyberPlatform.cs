/*
 * Wraps the Fyber Android plugin classes through JNI so C# code can start the SDK, control video
 * caching, request and show rewarded videos, and toggle logging. The constructor points the plugin
 * at adapter files under StreamingAssets. The two Java wrapper objects are created lazily on first
 * use and then kept. Both receive the callback game object name, which is where replies are
 * addressed.
 */
using UnityEngine;

namespace MelriLor.Advertising.Providers.Fyber
{
    public class FyberPlatform
    {
        private AndroidJavaObject m_fyberWrapper;
        private AndroidJavaObject m_fyberVideoAds;
        private string            m_callbackGameObjectName;

        public FyberPlatform(string gameObjectName)
        {
            m_callbackGameObjectName = gameObjectName;
            // Nothing is set up off Android; the properties below still build Java objects when
            // first used.
            if (Application.platform == RuntimePlatform.Android)
            {
                // The current thread is attached to the JVM before any AndroidJavaObject is
                // created on it.
                AndroidJNI.AttachCurrentThread();
                // The disposable using block releases this temporary Java reference right after
                // the two adapter paths are set. The wrapper is not kept in a field.
                using (var fyberWrapper = new AndroidJavaObject("com.fyber.FyberUnityPlugin"))
                {
                    // Path.Combine joins the StreamingAssets folder with a fixed file name, e.g.
                    // "<streamingAssetsPath>/adapters.info".
                    var adaptersInfo   = System.IO.Path.Combine(Application.streamingAssetsPath, "adapters.info");
                    var adaptersConfig = System.IO.Path.Combine(Application.streamingAssetsPath, "adapters.config");
                    fyberWrapper.Call("setAdaptersInfoLocation",   new object[] { adaptersInfo   });
                    fyberWrapper.Call("setAdaptersConfigLocation", new object[] { adaptersConfig });
                }
            }
        }

        private AndroidJavaObject FyberWrapper
        {
            get
            {
                // The first call creates the wrapper; later calls return the same instance, so
                // every SDK call shares one Java object.
                if (m_fyberWrapper == null)
                {
                    m_fyberWrapper = new AndroidJavaObject("com.fyber.FyberUnityWrapper", new object[] { m_callbackGameObjectName });
                }
                return m_fyberWrapper;
            }
        }

        private AndroidJavaObject FyberVideoAds
        {
            get
            {
                // Same lazy pattern as FyberWrapper, with a separate object for every video-ad
                // call.
                if (m_fyberVideoAds == null)
                {
                    m_fyberVideoAds = new AndroidJavaObject("com.fyber.FyberUnityBrandEngageWrapper", new object[] { m_callbackGameObjectName });
                }
                return m_fyberVideoAds;
            }
        }

        public string GetVersion()
        {
            return FyberWrapper.Call<string>("getVersion", new object[0]);
        }

        /// <summary>
        /// Whatever string the Java start method returns is passed back to the caller unchanged.
        /// </summary>
        public string Start(string appId, string userId, string securityToken)
        {
            return FyberWrapper.Call<string>("start", new object[] { appId, userId, securityToken });
        }

        public void ResumeCachingVideos()
        {
            FyberVideoAds.Call("resumeCachingVideos", new object[0]);
        }

        public void PauseCachingVideos()
        {
            FyberVideoAds.Call("pauseCachingVideos", new object[0]);
        }

        public void RequestVideo(string placementId)
        {
            FyberVideoAds.Call("requestOffers", new object[] { placementId });
        }

        public bool ShowVideo()
        {
            // The bool result comes straight from the Java startEngagement call.
            return FyberVideoAds.Call<bool>("startEngagement", new object[0]);
        }

        public void ShowVideoAdRewardNotification(bool showNotification)
        {
            FyberVideoAds.Call("showRewardsNotification", new object[] { showNotification });
        }

        public void EnableLogging(bool shouldEnableLogging)
        {
            // A new logger object is created and disposed on each call instead of being cached.
            using (AndroidJavaObject fyberLogger = new AndroidJavaObject("com.fyber.FyberLoggerWrapper"))
            {
                fyberLogger.Call("enableLogging", new object[] { shouldEnableLogging });
            }
        }

        public override string ToString()
        {
            return "Platform: Android";
        }
    }
}
