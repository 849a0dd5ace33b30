/*
 * Checks that analytic events carry the player's stats and are passed on as Java calls. Last picks
 * the most recent sent event with a given name. The store test follows the enter and exit events
 * of an IAP store visit and their counts for that visit. The key test boots with settings that
 * hold only a debug key, and expects no provider calls while events are still recorded.
 */
using System.Linq;
using MelriLor.Analytics;
using Profile;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 36: events built with the player's stats and handed to the providers (Kontagent on Android).
    /// </summary>
    [Collection("Engine")]
    public class Job36AnalyticsTests
    {
        private static AnalyticEvent Last(string name)
        {
            // Last with a predicate throws when no event of that name was sent, so a missing event
            // fails the test.
            return Analytics.SentEvents.Last(e => e.Name == name);
        }

        [Fact]
        public void StoreVisitEventsReachKontagent()
        {
            Assert.True(Harness.Boot());
            // The session starts at boot, so this check comes before the calls are cleared.
            Assert.Contains(AndroidJavaObject.Calls, c => c.EndsWith(".startSession"));

            AnalyticsTrigger trigger = new GameObject("StoreButton").AddComponent<AnalyticsTrigger>();
            // Clearing after the trigger is added leaves only the calls caused by entering the
            // store.
            AndroidJavaObject.Calls.Clear();
            trigger.OnIAPStoreEnter();
            AnalyticEvent entered = Last("UI/IAPStore/Entered/HUDButtonTap");
            Assert.Equal(PlayerProfile.Currency.Current, (int)entered.Attributes["playerPremium"]);
            Assert.Equal(PlayerProfile.Level.Level, (int)entered.Attributes["l"]);
            Assert.Contains("com.kontagent.Kontagent.customEvent", AndroidJavaObject.Calls);

            trigger.OnWatchVideo("IAPStore");
            trigger.OnIAPStoreExit();
            AnalyticEvent exit = Last("UI/IAPStore/Exit/NoPurchase");
            Assert.Equal(0, (int)exit.Attributes["numPurchases"]);
            // The video watched during the visit counts as 1, with no purchases.
            Assert.Equal(1, (int)exit.Attributes["videoWatched"]);

            // A new visit starts its counts again.
            trigger.OnIAPStoreEnter();
            trigger.OnIAPStoreExit();
            // A second visit without a video reports 0, so the count starts again at each entry.
            Assert.Equal(0, (int)Last("UI/IAPStore/Exit/NoPurchase").Attributes["videoWatched"]);
        }

        [Fact]
        public void KontagentWithoutKeyStaysOff()
        {
            Harness.Fresh();
            // The settings are changed on the loaded asset before boot, so the provider starts up
            // with them.
            Resources.Load<Kontagent>(GameScenes.PersistentObjectsPath).AndroidSettings = new Kontagent.KontagentSettings { DebugKey = "debug-only" };
            Assert.True(GameScenes.Boot(Program.MaxFrames));
            AndroidJavaObject.Calls.Clear();

            new GameObject("Button").AddComponent<AnalyticsTrigger>().SendUISceneEvent("Options");

            Assert.Equal("UI/Options/Entered", Analytics.SentEvents.Last().Name);
            Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.StartsWith("com.kontagent"));
        }
    }
}
