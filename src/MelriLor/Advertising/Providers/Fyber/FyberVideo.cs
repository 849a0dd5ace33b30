/*
 * Represents one Fyber rewarded video as a Video. Showing is delegated to a shared FyberPlatform
 * and is gated on the Ready state.
 */
namespace MelriLor.Advertising.Providers.Fyber
{
    public class FyberVideo : Video
    {
        private FyberPlatform m_platform;

        public FyberVideo(FyberPlatform platform, bool testAds)
        {
            Provider = "Fyber";
            TestAd   = testAds;
            m_platform = platform;
        }

        public override bool Show()
        {
            // State becomes Showing before the platform call, so a second Show call returns false
            // without reaching the SDK. Any state other than Ready also returns false.
            if (State == Video.AdState.Ready)
            {
                State = Video.AdState.Showing;
                return m_platform.ShowVideo();
            } 
            return false;
        }

        public void SetError(string error)
        {
            Error  = error;
        }

        public override string ToString()
        {
            return string.Format("<Video>\n Provider: {0}\n TestAd: {1}\n State: {2}\n",
                Provider,
                TestAd.ToString(),
                State.ToString()
            );
        }
    }
}
