/*
 * Boots the game from a fresh state and checks both outcomes: with a reachable server it logs in,
 * stores the user, loads the payload, fires the online event once and reaches the main menu, and a
 * restart keeps the same server id; with no server it stays logged out and offline.
 */
using MelriLor.Core.Storage;
using MelriLor.PCubed;
using Start;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 2: the boot logs in on the server, loads the payload, gets the announcement and goes online; or goes offline.
    /// </summary>
    [Collection("Engine")]
    public class Job02BootTests
    {
        [Fact]
        public void BootLoginAndGoOnline()
        {
            Harness.Fresh();
            // Subscribed after Fresh, because Fresh clears the game's static event handlers and
            // would drop an earlier subscription.
            int online = 0;
            OnlineState.OnPCubedGameOnline += () => online++;
            Assert.True(GameScenes.Boot(Program.MaxFrames));

            Assert.True(PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn);
            long id = Profile.PlayerProfile.PCubed.PCubedID;
            Assert.True(id > 0);
            DictionaryValue stored;
            // The stored user is what Restart, which keeps the save folder, logs in with again.
            Assert.True(KeyValueStorage.TryGetKeyValue("PCubedUser", out stored));
            OnlineState state = OnlineState.Instance;
            Assert.True(state.IsPayloadLoaded());
            Assert.Equal(LocalServer.Current.CurrentLeaderboardName, state.CurrentLeaderboardName);
            Assert.True(state.IsGameOnline());
            // Exactly one online event per boot, not one per step of it.
            Assert.Equal(1, online);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.True(SceneParts.Flow.IsTriggerSet("pcubed_loading"));

            // A restart on the same device logs in again with the stored user.
            Assert.True(Harness.Restart());
            Assert.Equal(id, Profile.PlayerProfile.PCubed.PCubedID);
        }

        [Fact]
        public void BootGoesOfflineWhenServerNeverReady()
        {
            Assert.False(Harness.BootOffline());

            Assert.False(PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn);
            Assert.False(OnlineState.Instance.IsGameOnline());
            // Offline is reached only after the boot's timeouts, so at least 30 s of time have
            // passed.
            Assert.True(Time.realtimeSinceStartup >= 30f);
            // The loading trigger is set whether the boot ends online or offline.
            Assert.True(SceneParts.Flow.IsTriggerSet("pcubed_loading"));
        }
    }
}
