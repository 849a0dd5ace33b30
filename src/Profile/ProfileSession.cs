/*
 * Tracks play-session counters and the upsell, ad and daily-card state, and decides when prompts
 * show and whether ads are off. Game counts feed CheckGamesPlayed, which fires on each nonzero
 * multiple of an interval taken from RemoteConfigManager's ConfigGame. UpdateUpsellCounters sets
 * the upsell flags from that check, and RateGameSeen clears them. CheckForPurchases sets
 * AdvertisingManager.AdsDisabled and runs when config loads, on every TotalIAPPurchasesMade
 * assignment and after the private state loads. Save and Load use a Session dictionary plus four
 * top-level KeyValueStorage keys, while the private user state carries only game and purchase
 * counts and the daily card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.Core.Storage;

using Logger = MelriLor.Core.Log;

namespace Profile
{
    public class ProfileSession : ProfileComponent
    {
        /// <summary>
        /// Top-level storage key written by SetValue, outside the Session dictionary.
        /// </summary>
        private const string KeyCumulativeDiamondCount = "TotalAcumulatedDiamond";

        public class UserDailyCard
        {
            public UserDailyCard()
            {
            }

            public bool Purchased { get; set; }

            public int DayIndex { get; set; }
        }

        /// <summary>
        /// These three keys also name top-level KeyValueStorage entries, separate from the Session
        /// dictionary.
        /// </summary>
        private string LastVideoAdResetTimeKey = "LastTimeVideoAdViewsWasReset";
        private string VideoAdViewsKey = "VideoAdViews";
        private string TotalPlayTimeKey = "TotalPlayTime";
        /// <summary>
        /// These keys name entries inside the Session dictionary.
        /// </summary>
        private string KeyRGAccepted = "RGA";
        private string KeyRGFirstSeen = "RGF";
        private string KeyAppVersion = "AppVersion";
        /// <summary>
        /// The daily-card keys are also reused as keys in the private user state.
        /// </summary>
        private readonly string KeyDailyCardPurchased = "DCP";
        private readonly string KeyDailyCardIndex = "DCI";
        private readonly string KeyReplayKitAutoRecordOn = "RKAR";

        /// <summary>
        /// Counted only in memory and never saved, so it starts at zero for each new instance.
        /// </summary>
        private short m_gamesThisSession;
        private int m_totalIAPPurchasesMade;

        public ProfileSession()
        {
            this.DailyCard = new UserDailyCard();

            this.LastTimeVideoAdViewsWasReset = 0;
            this.VideoAdViews = 0;
            this.TotalPlayTime = 0;
            this.TotalIAPPurchasesMade = 0;
            this.AcumulatedDiamondCount = 0;
            this.ReplayKitEnabled = true;
            this.ReplayKitAutoRecordOn = false;

            // Recomputes the ad state whenever remote config arrives, since DisableAdsOnPurchase
            // comes from that config.
            PersistentObjectComponent<RemoteConfigManager>.Instance.OnRemoteConfigLoaded += this.CheckForPurchases;
        }

        public short GamesThisSession
        {
            get
            {
                return this.m_gamesThisSession;
            }
            private set
            {
                this.m_gamesThisSession = value;
            }
        }

        public int AcumulatedDiamondCount { get; set; }

        public int TotalGamesPlayed { get; set; }

        public int VideoAdViews { get; set; }

        public long LastTimeVideoAdViewsWasReset { get; set; }

        public bool ShowFacebookUpSell { get; private set; }

        public bool ShowRateGameUpSell { get; private set; }

        public bool RateGameReady { get; set; }

        public bool RateGameAccepted { get; set; }
        public bool RateGameFirstSeen { get; private set; }

        public int TotalPlayTime { get; set; }

        public int TotalIAPPurchasesMade
        { 
            get
            {
                return this.m_totalIAPPurchasesMade;
            }
            // Every assignment, including those from Load and LoadFromPrivateUserState, reapplies
            // the ad state through CheckForPurchases.
            set
            {
                this.m_totalIAPPurchasesMade = value;
                this.CheckForPurchases();
            }
        }

        public bool ReplayKitEnabled { get; set; }

        public bool ReplayKitAutoRecordOn { get; set; }

        public UserDailyCard DailyCard { get; private set; }
        
        /// <summary>
        /// The session count and the lifetime count rise together; only the lifetime count is
        /// persisted.
        /// </summary>
        public void IncrementGamesPlayed()
        {
            this.GamesThisSession += 1;
            this.TotalGamesPlayed += 1;
        }

        /// <summary>
        /// Call this after games are counted. The rate-game interval starts as
        /// Games_RateGameFirstShown and becomes Games_PerRateGameUpSell once RateGameSeen has run.
        /// With the defaults 5 and 12, the prompt first comes at game 5, then at games 12, 24 and
        /// so on. While RateGameReady is set, the rate flag is left as it was.
        /// </summary>
        public void UpdateUpsellCounters()
        {
            // Update facebook upsell
            this.ShowFacebookUpSell = CheckGamesPlayed(PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Games_PerFacebookUpSell, requireNUF: true);

            // Only update rate game upsell if we haven't already seen it and accepted it
            if (!RateGameAccepted && !RateGameReady)
            {
                short rateGameMax = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Games_PerRateGameUpSell;
                short rateGameFirstMax = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Games_RateGameFirstShown;
                
                this.ShowRateGameUpSell = CheckGamesPlayed(RateGameFirstSeen ? rateGameMax : rateGameFirstMax, requireNUF: false);

                if (this.ShowRateGameUpSell)
                {
                    this.RateGameReady = true;
                }
            }            
        }

        /// <summary>
        /// Marks the prompt as shown and clears the ready flag, so the next UpdateUpsellCounters
        /// uses the repeat interval. The prompt flag is hidden only if the player accepted.
        /// </summary>
        public void RateGameSeen()
        {
            RateGameFirstSeen = true;
            RateGameReady = false;

            if (RateGameAccepted)
            {
                this.ShowRateGameUpSell = false;
            }
        }

        /// <summary>
        /// Checks the games played.
        /// </summary>
        /// <returns><c>true</c>, if player has played enough games, <c>false</c> otherwise.</returns>
        /// <param name="max">The interval for the games played.</param>
        private bool CheckGamesPlayed(short max, bool requireNUF = true)
        {
            bool checkGamesPlayed = false;

            // Unfinished onboarding or a missing UpsellFacebook event blocks the result only when
            // requireNUF is set.
            if (!PlayerProfile.NUF.NUFCompleted || !PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.UpsellFacebook])
            {
                if (requireNUF)
                {
                    return false;
                }
            }

            // True only when TotalGamesPlayed is a nonzero multiple of max; for max 4 that is
            // games 4, 8 and 12. max must be nonzero for the modulo.
            if (this.TotalGamesPlayed != 0 && this.TotalGamesPlayed % max == 0)
            {
                checkGamesPlayed = true;
            }

            return checkGamesPlayed;
        }

        /// <summary>
        /// Ads are turned off only when at least one purchase exists and the config enables
        /// DisableAdsOnPurchase. Otherwise they are turned back on, so this also reverses an
        /// earlier disable.
        /// </summary>
        public void CheckForPurchases()
        {
            if (this.TotalIAPPurchasesMade > 0 && (bool) PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.DisableAdsOnPurchase)
            {
                PersistentObjectComponent<AdvertisingManager>.Instance.AdsDisabled = true;
                Debug.Log("Disabling advertisements: " + this.TotalIAPPurchasesMade + " purchases made");
            }
            else
            {
                PersistentObjectComponent<AdvertisingManager>.Instance.AdsDisabled = false;
            }
        }

        /// <summary>
        /// Zeroes VideoAdViews once the time since the last reset reaches
        /// TimeBetweenVideoAdViewResets, then stamps the current time as the new reset point. A
        /// fresh profile has a reset time of 0, so its first check resets at once. Without loaded
        /// config, nothing changes.
        /// </summary>
        public void CheckForVideoAdViewReset()
        {
            long currentTime = Utilities.CurrentTime();

            long elapsedTime = currentTime - LastTimeVideoAdViewsWasReset;

            if (PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame == null)
            {
                return;
            }

            if (elapsedTime >= (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.TimeBetweenVideoAdViewResets)
            {
                LastTimeVideoAdViewsWasReset = currentTime;
                this.VideoAdViews = 0;
            }
        }
        
        public override void Save()
        {
            // Applies any due reset first, so the saved view count matches the current window.
            this.CheckForVideoAdViewReset();

            var dict = new Dictionary<string, Value>();

            dict["GamesPlayed"] = (Value)this.TotalGamesPlayed;
            dict["IAPPurchases"] = (Value)this.TotalIAPPurchasesMade;
            dict[KeyRGAccepted] = (Value)this.RateGameAccepted;
            dict[KeyRGFirstSeen] = (Value)this.RateGameFirstSeen;
            // Stored so that Load can detect a build change.
            dict[KeyAppVersion] = (Value)ProjectConfig.Instance.BuildVersion;

            dict[this.KeyDailyCardPurchased] = this.DailyCard.Purchased;
            dict[this.KeyDailyCardIndex] = this.DailyCard.DayIndex;
            dict[this.KeyReplayKitAutoRecordOn] = ReplayKitAutoRecordOn;

            KeyValueStorage.SetDictionary("Session", dict);

            KeyValueStorage.SetValue(LastVideoAdResetTimeKey, LastTimeVideoAdViewsWasReset);
            KeyValueStorage.SetValue(VideoAdViewsKey, VideoAdViews);
            KeyValueStorage.SetValue(TotalPlayTimeKey, TotalPlayTime);
            KeyValueStorage.SetValue(KeyCumulativeDiamondCount, AcumulatedDiamondCount);
        }

        /// <summary>
        /// Only lifetime games, purchases and the daily card go here; rate-game, video-ad and
        /// play-time data stay local.
        /// </summary>
        public override object SaveToPrivateUserState()
        {
            var dict = new Dictionary<string, object>();

            dict["G"]             = this.TotalGamesPlayed;
            dict["P"]             = this.TotalIAPPurchasesMade;
            dict[this.KeyDailyCardPurchased] = this.DailyCard.Purchased;
            dict[this.KeyDailyCardIndex] = this.DailyCard.DayIndex;

            return dict;
        }

        public override void LoadFromPrivateUserState(object data)
        {
            var dict = data as Dictionary<string, object>;
            if (dict != null)
            {
                // G and P must be present as boxed longs, because the indexer and the casts accept
                // neither a missing key nor another type.
                this.TotalGamesPlayed = (int) (long) dict["G"];
                this.TotalIAPPurchasesMade = (int) (long) dict["P"];

                this.DailyCard.Purchased = dict.TryGetData<bool>(this.KeyDailyCardPurchased);
                this.DailyCard.DayIndex = (int)dict.TryGetData<long>(this.KeyDailyCardIndex);
            }

            // Runs even when data is not a dictionary, so the ad state is recomputed either way.
            this.CheckForPurchases();
        }

        public override void Load()
        {
            DictionaryValue profile;
            if (KeyValueStorage.TryGetKeyValue("Session", out profile))
            {
                int i;
                profile.TryGetValue("GamesPlayed", out i);
                this.TotalGamesPlayed = i;

                profile.TryGetValue("IAPPurchases", out i);
                // Assigning through the property applies the ad state immediately.
                this.TotalIAPPurchasesMade = i;

                bool b;
                profile.TryGetValue(KeyRGAccepted, out b);
                this.RateGameAccepted = b;

                profile.TryGetValue(KeyRGFirstSeen, out b);
                this.RateGameFirstSeen = b;

                String appVersion;
                profile.TryGetValue(KeyAppVersion, out appVersion);

                this.DailyCard.Purchased = profile.TryGetData<bool>(this.KeyDailyCardPurchased);
                this.DailyCard.DayIndex = profile.TryGetData<int>(this.KeyDailyCardIndex);

                this.ReplayKitAutoRecordOn = profile.TryGetData<bool>(this.KeyReplayKitAutoRecordOn);

                // if its a new app version, reset rg accepted
                if (appVersion != ProjectConfig.Instance.BuildVersion)
                {
                    this.RateGameAccepted = false;
                }
            }

            // Missing keys fall back to 0, and the reset check below then sees a timestamp of 0.
            this.LastTimeVideoAdViewsWasReset = (long) KeyValueStorage.GetValue(LastVideoAdResetTimeKey, 0);
            this.VideoAdViews = (int)KeyValueStorage.GetValue(VideoAdViewsKey, 0);
            this.TotalPlayTime = (int)KeyValueStorage.GetValue(TotalPlayTimeKey, 0);
            this.AcumulatedDiamondCount = (int)KeyValueStorage.GetValue(KeyCumulativeDiamondCount, 0);
            this.CheckForVideoAdViewReset();
        }

        public override void UpgradeProfile(int currentVersion, int newVersion)
        {
            // Nothing to do yet.
        }
    }
}
