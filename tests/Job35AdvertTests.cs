using MelriLor.Advertising;
using MelriLor.Advertising.Providers.Upsight;
using MelriLor.Core;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ad network behind a video placement (outside the game; the network's SDK is not present): its video is
    /// ready at once and shows; the test finishes it as the network would.
    /// </summary>
    internal class VideoNetwork : AdvertisingProvider
    {
        public NetworkVideo Video;

        public override void StartSession() { }
        public override void EndSession() { }
        public override string GetVersion() { return "1"; }
        public override Banner GetBanner(Banner.AdPosition position) { return null; }
        public override void CacheInterstitial() { }
        public override Interstitial GetInterstitial() { return null; }
        public override void CacheVideo(string placement) { Video = new NetworkVideo { State = Ad.AdState.Ready }; }
        public override Video GetVideo() { return Video; }
    }

    /// <summary>A network's video advert: shows when ready.</summary>
    internal class NetworkVideo : Video
    {
        public override bool Show()
        {
            State = AdState.Showing;
            return true;
        }
    }

    /// <summary>
    /// Job 35: a watched video gives premium currency up to the view limit; interstitials are gated.
    /// </summary>
    [Collection("Engine")]
    public class Job35AdvertTests
    {
        private static AdvertEvent BootWithVideo(out VideoNetwork network)
        {
            Assert.True(Harness.Boot());
            network = new GameObject("VideoNetwork").AddComponent<VideoNetwork>();
            AdvertEvent advert = new GameObject("WatchVideo").AddComponent<AdvertEvent>();
            advert.OnVideoWatched = new UnityEngine.Events.UnityEvent();
            PopupScene.InputShield();
            Engine.RunFrame();
            return advert;
        }

        [Fact]
        public void WatchVideoForPremiumCurrency()
        {
            VideoNetwork network;
            AdvertEvent advert = BootWithVideo(out network);
            int watched = 0;
            advert.OnVideoWatched.AddListener(() => watched++);
            int before = PlayerProfile.Currency.Current;

            advert.WatchVideo();
            Engine.RunFrames(3);
            Assert.Equal(Ad.AdState.Showing, network.Video.State);
            Assert.True(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);
            Assert.True(InputShield.IsInputShieldEnabled());

            network.Video.AwardUser = true;
            network.Video.State = Ad.AdState.Finished;
            Engine.RunFrames(3);

            Assert.Equal(before + 5, PlayerProfile.Currency.Current);
            Assert.Equal(1, PlayerProfile.Session.VideoAdViews);
            Assert.Equal(1, watched);
            Assert.False(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);
            Assert.False(InputShield.IsInputShieldEnabled());
        }

        [Fact]
        public void VideoRefusedOfflineOrAtViewLimit()
        {
            VideoNetwork network;
            AdvertEvent advert = BootWithVideo(out network);
            ErrorMessage popup = PopupScene.ErrorPopup();
            int before = PlayerProfile.Currency.Current;

            NetworkState.SetCurrentState(NetworkState.Status.Offline);
            try
            {
                advert.WatchVideo();
            }
            finally
            {
                NetworkState.SetCurrentState(NetworkState.Status.Online);
            }
            Assert.Equal("You are offline.", PopupScene.Text(popup));
            Assert.Null(network.Video);

            PlayerProfile.Session.VideoAdViews = 10;
            advert.WatchVideo();
            Engine.RunFrames(3);
            Assert.Equal("You have watched all videos for today.", PopupScene.Text(popup));
            Assert.Equal(Ad.AdState.Ready, network.Video.State);
            Assert.Equal(before, PlayerProfile.Currency.Current);
        }

        [Fact]
        public void InterstitialGating()
        {
            // The Upsight provider is a kept object from the start, as the persistent objects hold it.
            Harness.Fresh();
            Upsight upsight = new GameObject("Upsight").AddComponent<Upsight>();
            upsight.UpsightSettingsAndroid = new Upsight.UpsightSettings { AppToken = "token", AppSecret = "secret" };
            upsight.UpsightSettingsAndroid.AdPlacementIds.Add("start_slot");
            upsight.UpsightSettingsAndroid.AdPlacementIds.Add("leaderboard_slot");
            Object.DontDestroyOnLoad(upsight.gameObject);
            Assert.True(Start.GameScenes.Boot(3000));
            AdvertisingManager ads = PersistentObjectComponent<AdvertisingManager>.Instance;
            ads.CacheInterstitials();
            UpsightManager.RaiseContentPreloadSucceeded("leaderboard_slot");

            // Not shown before the tutorial is complete.
            Assert.False(ads.ShowPlayhavenSlot(1));
            while (!PlayerProfile.NUF.NUFCompleted)
            {
                PlayerProfile.NUF.Advance();
            }

            int closed = 0;
            Assert.True(ads.ShowPlayhavenSlot(1, () => closed++));
            Assert.True(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);
            UpsightManager.RaiseContentDismissed("leaderboard_slot", "USER");
            Assert.Equal(1, closed);
            Assert.False(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);

            // Ready again, but the play time between interstitials has not passed.
            ads.CacheInterstitials();
            UpsightManager.RaiseContentPreloadSucceeded("leaderboard_slot");
            Assert.False(ads.ShowPlayhavenSlot(1));
            Engine.RunFrames(361 * 30);
            Assert.True(ads.ShouldShowInterstitial);

            // A purchase turns the ads off.
            PlayerProfile.Session.TotalIAPPurchasesMade = 1;
            Assert.False(ads.ShowPlayhavenSlot(1));
        }
    }
}
