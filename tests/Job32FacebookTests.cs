/*
 * Facebook linking is tested by building the connect button's object by hand: ConnectButton counts
 * OnFacebookReady calls in m_ready and wires OnAuthenticatedPcubed to
 * FacebookAuthReward.GiveReward, so the reward follows server authentication. Each test presses
 * the button and runs engine frames until m_ready moves, or for a fixed count when it must not.
 * FB.LocalUser settings shape the login's outcome, and FB.Sent records the requests sent.
 */
using System.Collections.Generic;
using System.Linq;
using MelriLor.PCubed;
using MelriLor.Social;
using Profile;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 32: the Facebook button links the server account, logs the Facebook manager in with the
    /// friends permission, marks the upsell done and syncs the save; the reward comes once, as an
    /// inbox message.
    /// </summary>
    [Collection("Engine")]
    public class Job32FacebookTests
    {
        /// <summary>
        /// Counts OnFacebookReady calls; tests expect exactly 1 after a login and 0 after a
        /// cancelled one.
        /// </summary>
        private int m_ready;

        /// <summary>The NUF Facebook popup's connect button as the scene holds it.</summary>
        private FacebookLogin ConnectButton(FacebookLogin.FBLoginLocation location)
        {
            GameObject button = new GameObject("Connect");
            button.AddComponent<ButtonTrigger>();
            FacebookAuthReward reward = button.AddComponent<FacebookAuthReward>();
            FacebookLogin login = button.AddComponent<FacebookLogin>();
            login.LoginLocation = location;
            login.OnFacebookReady = new UnityEvent();
            login.OnFacebookReady.AddListener(() => m_ready++);
            login.OnAuthenticatedPcubed = new UnityEvent();
            // The persistent listener ties the reward to server authentication, not to the
            // Facebook login alone.
            login.OnAuthenticatedPcubed.AddPersistentListener(reward.GiveReward);
            return login;
        }

        [Fact]
        public void Facebook()
        {
            Assert.True(Harness.Boot());
            // The NUF is completed first so the NUF login location runs against a finished
            // tutorial.
            Job28NUFFlowTests.AdvanceTo(ProfileNUF.NUFStep.Complete);
            FacebookLogin login = ConnectButton(FacebookLogin.FBLoginLocation.NUF);
            MCTPCubedManager pcubed = PersistentObjectComponent<MCTPCubedManager>.Instance;
            Animator uiRoot = SceneParts.Flow;

            login.OnButtonPress();
            // Login is asynchronous, so frames run until the ready event fires, capped at 600.
            Assert.True(Engine.RunUntil(() => m_ready == 1, 600));
            Assert.True(pcubed.FacebookAuthenticated);
            Assert.True(FacebookManager.Instance.IsLoggedIn);
            Assert.Contains(FacebookLogin.c_userFriendsPermission, FacebookManager.Instance.UserGrantedPermissions);
            Assert.True(PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.UpsellFacebook]);
            Assert.True(uiRoot.IsTriggerSet("nuf_facebook.exit_screen"));
            // A stored private state for the player's server id shows the save was synced.
            Assert.NotNull(LocalServer.Current.GetPrivateState(PlayerProfile.PCubed.PCubedID));

            // The reward: one inbox message with the reward cards and 400 tokens, never a second.
            GameMessage reward = PersistentObjectComponent<InboxManager>.Instance.GameMessages.Single(m => m.Type == Inbox.GameMessageType.FacebookReward);
            // The message's rewards list ends with the token entry, whose amount is 400.
            List<GameReward> rewards = (List<GameReward>)reward.Data["rewards"];
            Assert.Equal(400, rewards.Last().Amount);
            Assert.True(PlayerProfile.PCubed.HasFacebookReward);
            // Calling GiveReward again by hand still leaves exactly one reward message.
            login.GetComponent<FacebookAuthReward>().GiveReward();
            Assert.Single(PersistentObjectComponent<InboxManager>.Instance.GameMessages, m => m.Type == Inbox.GameMessageType.FacebookReward);
        }

        [Fact]
        public void ACancelledLoginLinksNothingAndFreesTheInput()
        {
            Assert.True(Harness.Boot());
            Job28NUFFlowTests.AdvanceTo(ProfileNUF.NUFStep.Complete);
            FacebookLogin login = ConnectButton(FacebookLogin.FBLoginLocation.NUF);
            FB.LocalUser.CancelsLogin = true;

            login.OnButtonPress();
            // Nothing should complete, so a fixed 60 frames give a cancelled login time to settle.
            Engine.RunFrames(60);
            Assert.False(PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated);
            Assert.False(PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.UpsellFacebook]);
            // After the cancel the input shield is off again, so the screen is not left blocked.
            Assert.False(InputShield.IsInputShieldEnabled());
            Assert.Equal(0, m_ready);
            Assert.False(PlayerProfile.PCubed.HasFacebookReward);
        }

        [Fact]
        public void FriendsAreListedAndInvited()
        {
            Assert.True(Harness.Boot());
            // The RequestEnergy location is used without finishing the NUF, and the one friend is
            // added before login.
            FacebookLogin login = ConnectButton(FacebookLogin.FBLoginLocation.RequestEnergy);
            FB.LocalUser.Friends.Add(new FacebookLocalUser { Id = "200", Name = "Ana" });
            login.OnButtonPress();
            Assert.True(Engine.RunUntil(() => m_ready == 1, 600));

            bool listed = false;
            // The call returns true when the request starts; the callback flags when the list
            // arrives.
            Assert.True(FacebookManager.Instance.RequestFriends(r => listed = true));
            Assert.True(Engine.RunUntil(() => listed, 60));
            Assert.Equal("200", Assert.Single(FacebookManager.Instance.Friends).ID);

            FacebookLogin.OpenInviteFriends();
            Assert.True(Engine.RunUntil(() => FB.Sent.Count > 0, 60));
            // The invite goes only to the single listed friend, with a message naming the local
            // player.
            Assert.Equal(new[] { "200" }, FB.Sent.Last().To);
            Assert.Equal("Local Player invites you to play.", FB.Sent.Last().Message);
            Assert.False(InputShield.IsInputShieldEnabled());
        }
    }
}
