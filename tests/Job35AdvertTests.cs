/*
 * Tests rewarded video adverts and the gates on interstitials. BootWithVideo boots and clears the
 * recorded Java calls. It then sets the answer for startEngagement to true and returns a new
 * AdvertEvent, along with the persistent object that holds the provider component. The tests play
 * the SDK's callbacks by calling SendMessage on that object. The video tests follow a video
 * through request, showing and close, and check the refusal offline and at the view limit.
 * InterstitialGating walks an interstitial through the tutorial gate, the play-time gate and the
 * purchase gate.
 */
using MelriLor.Advertising;
using MelriLor.Advertising.Providers.Fyber;
using MelriLor.Core;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 35: a watched video gives premium currency up to the view limit; interstitials are gated.
    /// </summary>
    [Collection("Engine")]
    public class Job35AdvertTests
    {
        /// <summary>
        /// This is the class prefix of the recorded Java calls; each call name is this prefix plus
        /// the method name.
        /// </summary>
        private const string VideoAds = "com.fyber.FyberUnityBrandEngageWrapper";

        /// <summary>Boots; the game's Fyber provider is on the persistent objects, where the SDK's messages arrive by name.</summary>
        private static AdvertEvent BootWithVideo(out GameObject sdkTarget)
        {
            Assert.True(Harness.Boot());
            // Clearing the calls here means the later Contains checks see only calls made by the
            // video flow.
            AndroidJavaObject.Calls.Clear();
            // The device's part: the SDK starts a video when asked.
            AndroidJavaObject.Answers[VideoAds + ".startEngagement"] = true;
            // SendMessage on this object delivers the SDK callbacks by method name.
            sdkTarget = Object.FindObjectOfType<Fyber>().gameObject;
            AdvertEvent advert = new GameObject("WatchVideo").AddComponent<AdvertEvent>();
            // The event is assigned a new UnityEvent so that listeners can be added to it.
            advert.OnVideoWatched = new UnityEngine.Events.UnityEvent();
            Engine.RunFrame();
            return advert;
        }

        [Fact]
        public void WatchVideoForPremiumCurrency()
        {
            GameObject sdk;
            AdvertEvent advert = BootWithVideo(out sdk);
            int watched = 0;
            advert.OnVideoWatched.AddListener(() => watched++);
            int before = PlayerProfile.Currency.Current;

            advert.WatchVideo();
            // Three frames let the request reach the SDK before its answer is sent.
            Engine.RunFrames(3);
            Assert.Contains(VideoAds + ".requestOffers", AndroidJavaObject.Calls);
            // This is the SDK's answer that offers are available, passed as a string argument.
            sdk.SendMessage("VideoRequestFinished", "true");
            Engine.RunFrames(3);
            Assert.Equal(Ad.AdState.Showing, Advertising.GetVideo().State);
            Assert.Contains(VideoAds + ".startEngagement", AndroidJavaObject.Calls);
            // While the video shows, the music is muted and the input shield blocks the UI; the
            // close undoes both.
            Assert.True(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);
            Assert.True(InputShield.IsInputShieldEnabled());

            // A finished close gives the reward: 5 premium currency, one counted view and one
            // OnVideoWatched call.
            sdk.SendMessage("VideoStatusChanged", "CLOSE_FINISHED");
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
            GameObject sdk;
            AdvertEvent advert = BootWithVideo(out sdk);
            ErrorMessage popup = SceneParts.ErrorPopup();
            int before = PlayerProfile.Currency.Current;

            // Being offline when the request is made refuses it at once; the state is set back to
            // online before the checks.
            NetworkState.SetCurrentState(NetworkState.Status.Offline);
            advert.WatchVideo();
            NetworkState.SetCurrentState(NetworkState.Status.Online);
            Assert.Equal("You are offline.", SceneParts.ErrorText(popup));
            // GetVideo returns null, which shows no video advert was requested.
            Assert.Null(Advertising.GetVideo());

            // At 10 views the video is still fetched and ends Ready, but it is not shown and gives
            // nothing.
            PlayerProfile.Session.VideoAdViews = 10;
            advert.WatchVideo();
            sdk.SendMessage("VideoRequestFinished", "true");
            Engine.RunFrames(3);
            Assert.Equal("You have watched all videos for today.", SceneParts.ErrorText(popup));
            Assert.Equal(Ad.AdState.Ready, Advertising.GetVideo().State);
            Assert.Equal(before, PlayerProfile.Currency.Current);
        }

        [Fact]
        public void InterstitialGating()
        {
            Assert.True(Harness.Boot());
            AdvertisingManager ads = PersistentObjectComponent<AdvertisingManager>.Instance;
            // Caching and then raising the preload success makes the slot ready; the test uses the
            // same order again after the first close.
            ads.CacheInterstitials();
            UpsightManager.RaiseContentPreloadSucceeded("leaderboard_slot");

            // Not shown before the tutorial is complete.
            Assert.False(ads.ShowPlayhavenSlot(1));
            // Moving the tutorial to Complete is what lets this same ready slot show.
            Job28NUFFlowTests.AdvanceTo(ProfileNUF.NUFStep.Complete);

            int closed = 0;
            // The callback passed here runs when the content is dismissed, and the closed counter
            // records it.
            Assert.True(ads.ShowPlayhavenSlot(1, () => closed++));
            Assert.True(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);
            UpsightManager.RaiseContentDismissed("leaderboard_slot", "USER");
            Assert.Equal(1, closed);
            Assert.False(PersistentObjectComponent<AudioManager>.Instance.MuteMusic);

            // Ready again, but the play time between interstitials has not passed.
            ads.CacheInterstitials();
            UpsightManager.RaiseContentPreloadSucceeded("leaderboard_slot");
            // Just after an interstitial has shown, the time gap has not passed, so a ready slot
            // is still refused.
            Assert.False(ads.ShowPlayhavenSlot(1));
            // This is 361 * 30 frames, read as 361 seconds at 30 frames a second; after it,
            // ShouldShowInterstitial is true.
            Engine.RunFrames(361 * 30);
            Assert.True(ads.ShouldShowInterstitial);

            // A purchase turns the ads off.
            PlayerProfile.Session.TotalIAPPurchasesMade = 1;
            // A purchase count above zero refuses the slot even though the play-time gate has now
            // passed.
            Assert.False(ads.ShowPlayhavenSlot(1));
        }
    }
}
