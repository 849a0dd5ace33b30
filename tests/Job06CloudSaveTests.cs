/*
 * Exercises the cloud save against the local server. BootWithPopup builds the conflict popup into
 * the scene. Sync starts a private-state sync and waits for it to finish or for the popup to open.
 * OtherDeviceSaves edits the server copy directly. The tests cover the first upload, a conflict
 * settled with either copy, syncs that are skipped, an invalid server copy replaced without
 * asking, and the public state push.
 */
using System.Collections.Generic;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 6: the cloud save (private state sync, conflict popup, local or server copy) and the public state push.
    /// </summary>
    [Collection("Engine")]
    public class Job06CloudSaveTests
    {
        /// <summary>
        /// Both fields are set by the latest BootWithPopup, and the helpers read them, so it must
        /// run before Sync or OtherDeviceSaves.
        /// </summary>
        private UserStateConflictPopup m_popup;
        private long m_id;

        /// <summary>Boots online; the conflict popup is built under the UIRoot's Popups as the scene holds it.</summary>
        private void BootWithPopup(bool finishTutorial, bool facebook)
        {
            Assert.True(Harness.Boot());
            GameObject go = GameScenes.Child(SceneParts.UI.Popups.gameObject, "UserStateConflictPopup");
            go.tag = "UserStateConflictPopup";
            // Only the three Text fields the tests read are wired up. The Animator is where Sync
            // and the tests look for the conflictpopup triggers.
            go.AddComponent<Animator>();
            m_popup = go.AddComponent<UserStateConflictPopup>();
            m_popup.ServerTokens = GameScenes.Add<Text>(go, "ServerTokens");
            m_popup.ServerCurrency = GameScenes.Add<Text>(go, "ServerCurrency");
            m_popup.LocalTokens = GameScenes.Add<Text>(go, "LocalTokens");
            if (finishTutorial)
            {
                // As a player who has finished the tutorial (no events seen).
                PlayerProfile.NUF.LoadFromPrivateUserState(0L);
            }
            if (facebook)
            {
                bool? signedIn = null;
                // Frames run until the callback has been called at all, and then its value is
                // checked, so a failed sign-in stops the test here.
                MCTPCubedManager.Instance.SignInWithFacebook(ok => signedIn = ok);
                Assert.True(Engine.RunUntil(() => signedIn.HasValue, 600));
                Assert.True(signedIn.Value);
            }
            Engine.RunFrame();
            // Read after sign-in and one frame, because this is the ID the server calls below are
            // keyed by.
            m_id = PlayerProfile.PCubed.PCubedID;
        }

        private bool Sync(bool force = false)
        {
            // The callback is registered before the sync starts, so a sync that completes at once
            // still sets done.
            bool done = false;
            MCTPCubedManager.Instance.FireWhenPrivateStateSynchronized(loaded => done = true);
            bool started = MCTPCubedManager.Instance.SynchronisePrivateUserState(force);
            // The wait also ends when the popup's enter trigger is set, because a conflict leaves
            // the sync open until the player picks a copy. The returned value says whether a sync
            // was started, not how it ended.
            Engine.RunUntil(() => done || m_popup.GetComponent<Animator>().IsTriggerSet("conflictpopup.enter"), 600);
            return started;
        }

        private void OtherDeviceSaves(long tokens, long currency)
        {
            // Changes the server copy's TK and PC entries to long values and writes it back. The
            // server then differs from the profile without the client being told.
            Dictionary<string, object> state = LocalServer.Current.GetPrivateState(m_id);
            state["TK"] = tokens;
            state["PC"] = currency;
            LocalServer.Current.SetPrivateState(m_id, state);
        }

        [Fact]
        public void CloudSaveAndPublicState()
        {
            BootWithPopup(true, true);

            // The first sync puts the profile on the server.
            Assert.True(Sync());
            // The server holds a boxed long, so the profile's int is cast first; a boxed int would
            // not compare equal to it.
            Assert.Equal((long)PlayerProfile.Tokens.Current, LocalServer.Current.GetPrivateState(m_id)["TK"]);

            // Another device saved since: the conflict popup shows the server copy; the player takes it.
            OtherDeviceSaves(4321, 77);
            bool loadedServer = false;
            // Registered before the sync, so the flag records whether the server copy was the one
            // loaded once the player has chosen.
            MCTPCubedManager.Instance.FireWhenPrivateStateSynchronized(loaded => loadedServer = loaded);
            Sync();
            Animator popup = m_popup.GetComponent<Animator>();
            Assert.True(popup.IsTriggerSet("conflictpopup.enter"));
            // Both sides go through N0, so the match holds whatever group separator the current
            // culture uses; for example, 4321 may show as 4,321.
            Assert.Equal(4321.ToString("N0"), m_popup.ServerTokens.text);
            Assert.Equal(PlayerProfile.Tokens.Current.ToString("N0"), m_popup.LocalTokens.text);

            m_popup.OnUseServerPressed();
            // The server copy loads over frames, so the loop waits on the flag set by the callback
            // above.
            Assert.True(Engine.RunUntil(() => loadedServer, 600));
            Assert.Equal(4321, PlayerProfile.Tokens.Current);
            Assert.Equal(77, PlayerProfile.Currency.Current);
            Assert.True(popup.IsTriggerSet("conflictpopup.exit"));

            // The public state pushed after the load is the profile's.
            bool pushed = false;
            MCTPCubedManager.Instance.PushPublicUserState(() => pushed = true);
            Assert.True(Engine.RunUntil(() => pushed, 600));
            // Built after the server copy loaded, so it carries 4321 and 77; the pushed string
            // must equal the profile's values as they are now.
            MCTPublicUserState expected = new MCTPublicUserState();
            expected.SetValuesFromProfile();
            Assert.Equal(expected.ToString(), LocalServer.Current.GetPublicState(m_id));
        }

        [Fact]
        public void ConflictResolvedWithLocalCopyOverwritesServer()
        {
            BootWithPopup(true, true);
            Sync();
            // The local token count before the conflict; choosing the local copy must keep it on
            // the device and upload it.
            int tokens = PlayerProfile.Tokens.Current;
            OtherDeviceSaves(4321, 77);
            Sync();
            Assert.True(m_popup.GetComponent<Animator>().IsTriggerSet("conflictpopup.enter"));

            m_popup.OnUseLocalPressed();
            Engine.RunFrames(5);

            Assert.Equal(tokens, PlayerProfile.Tokens.Current);
            Assert.Equal((long)tokens, LocalServer.Current.GetPrivateState(m_id)["TK"]);
            // A later sync finds the copies agree: no popup.
            m_popup.GetComponent<Animator>().ResetTrigger("conflictpopup.enter");
            Sync();
            Assert.False(m_popup.GetComponent<Animator>().IsTriggerSet("conflictpopup.enter"));
        }

        [Fact]
        public void SyncSkippedBeforeTutorialEndsOrWhenAnonymous()
        {
            // Two boots in one test: first with the tutorial unfinished, then without signing in.
            // Each time Sync returns false and the server holds no private state for that boot's
            // ID.
            BootWithPopup(false, true);
            Assert.False(Sync());
            Assert.Null(LocalServer.Current.GetPrivateState(m_id));

            BootWithPopup(true, false);
            Assert.False(Sync());
            Assert.Null(LocalServer.Current.GetPrivateState(m_id));
        }

        [Fact]
        public void InvalidServerCopyIsReplacedWithoutPopup()
        {
            BootWithPopup(true, true);
            Sync();
            Dictionary<string, object> broken = LocalServer.Current.GetPrivateState(m_id);
            // A two-card DD list and a TK of 5 make a server copy that the sync is expected to
            // reject rather than offer in the popup.
            broken["DD"] = CardEncodingHelper.EncodeCardIDsToString(new List<int> { 1, 2 });
            broken["TK"] = 5L;
            LocalServer.Current.SetPrivateState(m_id, broken);

            Sync();
            Engine.RunFrames(5);

            Assert.False(m_popup.GetComponent<Animator>().IsTriggerSet("conflictpopup.enter"));
            // Tokens are not 5, so the server copy was not loaded. The server's TK now equals the
            // profile's, so the local copy was written over it.
            Assert.NotEqual(5, PlayerProfile.Tokens.Current);
            Assert.Equal((long)PlayerProfile.Tokens.Current, LocalServer.Current.GetPrivateState(m_id)["TK"]);
        }
    }
}
