/*
 * Tests the energy store popup: buying energy with premium currency, asking a Facebook friend for
 * energy, falling back to the currency store when the player cannot pay, and greying out the
 * purchase when it would go past the allowance. OpenStore builds the popup under the scene's
 * popups, lets SceneParts.Wire fill its references, activates it and runs one frame. Each test
 * then drives the store's methods and checks the profile's currency and energy, the server's
 * messages and the flow triggers.
 */
using System.Collections.Generic;
using System.Linq;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 20: the energy store sells energy for premium currency, within the allowance.
    /// </summary>
    [Collection("Engine")]
    public class Job20EnergyStoreTests
    {
        /// <summary>
        /// The energy store popup as the scene holds it: its boxes, buttons (greyed by ButtonGreyOut) and texts;
        /// withFriendBox adds the friend box (EnergyRequestPopulator and its friend entry).
        /// </summary>
        private static EnergyStore OpenStore(bool withFriendBox = false)
        {
            GameObject go = GameScenes.Child(SceneParts.UI.Popups.gameObject, "EnergyStore", false);
            go.AddComponent<ButtonTrigger>();
            EnergyStore store = go.AddComponent<EnergyStore>();
            SceneParts.Wire(store);
            // The test needs a ButtonGreyOut on each get button so that it can read GreyOutOn.
            store.TopBoxGetButton.AddComponent<ButtonGreyOut>();
            store.TopBoxGetButtonCTA.AddComponent<ButtonGreyOut>();
            if (withFriendBox)
            {
                EnergyRequestPopulator box = go.AddComponent<EnergyRequestPopulator>();
                // The populator's FriendName points at the store's Timer object.
                box.FriendName = store.Timer;
                UIEnergyRequestFriend friend = store.BottomBoxFriendPortrait.AddComponent<UIEnergyRequestFriend>();
                // The friend entry's name text and image both live on the portrait object.
                GameScenes.Set(friend, "m_friendName", store.BottomBoxFriendPortrait.AddComponent<Text>());
                GameScenes.Set(friend, "m_friendImage", store.BottomBoxFriendPortrait.AddComponent<RawImage>());
                GameScenes.Set(box, "m_energyRequestFriend", friend);
            }
            go.SetActive(true);
            // One frame runs so the store has updated its texts and boxes before the test reads
            // them.
            Engine.RunFrame();
            return store;
        }

        [Fact]
        public void EnergyStoreBuysEnergy()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.MonsterArray[0].Unlock();
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            PlayerProfile.Energy.FillToMax();
            // Adds exactly one purchase's price on top of what the player has, so the purchase is
            // affordable.
            PlayerProfile.Currency.Increase(config.Energy_StorePCCost);
            int currency = PlayerProfile.Currency.Current;
            int energy = PlayerProfile.Energy.Current;

            EnergyStore store = OpenStore();
            // The "N0" format adds group separators and no decimals, so the text matches the
            // configured amount as a whole number.
            Assert.Equal(((int)config.Energy_StoreAmountGained).ToString("N0"), store.EnergyAmountGained.text);
            Assert.Equal(((int)config.Energy_StorePCCost).ToString("N0"), store.EnergyPCCost.text);
            Assert.False(store.TopBoxGetButtonCTA.GetComponent<ButtonGreyOut>().GreyOutOn);
            // Not signed in to Facebook: the paid box is the call to action, the friend box offers to connect.
            Assert.True(store.TopBoxGetButtonCTA.activeSelf);
            Assert.True(store.BottomBoxConnectButton.activeSelf);

            store.BuyEnergy();
            Assert.Equal(currency - config.Energy_StorePCCost, PlayerProfile.Currency.Current);
            // The bar was filled to Max first, so this purchase puts energy above Max, which the
            // allowance permits.
            Assert.Equal(energy + config.Energy_StoreAmountGained, PlayerProfile.Energy.Current);
            // Full now, so the store closes.
            Assert.True(SceneParts.Flow.IsTriggerSet("energystore.exit_screen"));
        }

        [Fact]
        public void EnergyStoreFriendRequest()
        {
            Assert.True(Harness.Boot());
            long friendID = LocalServer.Current.AddUser("Buddy", null, 1);
            // The Facebook ID "200" links this server user to the local Facebook friend with the
            // same ID, so the friend box can find the user.
            LocalServer.Current.LinkFacebook(friendID, "200", "Buddy Friend");
            FB.LocalUser.Friends.Add(new FacebookLocalUser { Id = "200", Name = "Buddy Friend" });
            EnergyStore store = OpenStore(true);
            Assert.True(store.BottomBoxConnectButton.activeSelf);

            // The Facebook upsell's login button signs in; the friends permission is granted.
            store.gameObject.AddComponent<FacebookLogin>().OnButtonPress();
            // Waits up to 300 for the login to grant the required permissions.
            Engine.RunUntil(() => FacebookLogin.HasRequiredPermissions, 300);
            Assert.True(PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated);
            // The upsell popup closes and the store shows again.
            store.gameObject.SetActive(false);
            // Turning the store off and on again makes it refresh, now signed in, the way it does
            // when the upsell closes.
            store.gameObject.SetActive(true);
            Engine.RunFrames(2);
            Assert.True(store.BottomBoxGoButtonCTA.activeSelf);
            UIEnergyRequestFriend friend = store.BottomBoxFriendPortrait.GetComponent<UIEnergyRequestFriend>();
            Assert.Equal(friendID, friend.FriendUser.PCubedID);

            int energy = PlayerProfile.Energy.Current;
            store.GetComponent<EnergyRequestPopulator>().SendEnergyRequest();
            Engine.RunFrames(3);
            // The sender gains Energy_Friend_Request energy at once, and the friend receives
            // exactly one energy reward message.
            Assert.Equal(energy + RemoteConfigManager.Instance.ConfigGame.Energy_Friend_Request, PlayerProfile.Energy.Current);
            Dictionary<string, object> sent = LocalServer.Current.GetMessages(friendID).Single();
            Assert.Equal((long)Inbox.PCubedMessageType.PCubedEnergyReward, System.Convert.ToInt64(sent["MessageType"]));
            // The friend is asked once per cooldown: the box now shows the timer instead.
            Assert.True(PlayerProfile.Energy.FriendEnergyRequestTimes.ContainsKey(friendID.ToString()));
            Assert.False(store.BottomBoxGoButtonCTA.activeSelf);
            Assert.True(store.BottomBoxTimer.activeSelf);
        }

        [Fact]
        public void BuyingWithoutEnoughCurrencyOpensTheCurrencyStore()
        {
            Assert.True(Harness.Boot());
            PlayerProfile.Currency.Spend(PlayerProfile.Currency.Current);
            // Leaves the player exactly one unit short of the price.
            PlayerProfile.Currency.Increase(RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost - 1);
            int energy = PlayerProfile.Energy.Current;

            OpenStore().BuyEnergy();
            Assert.Equal(RemoteConfigManager.Instance.ConfigGame.Energy_StorePCCost - 1, PlayerProfile.Currency.Current);
            Assert.Equal(energy, PlayerProfile.Energy.Current);
            // Nothing is spent or gained; the flow moves to the currency store instead.
            Assert.True(SceneParts.Flow.IsTriggerSet("iap.enter"));
        }

        [Fact]
        public void BuyingIsBlockedWhenItWouldPassTheAllowance()
        {
            Assert.True(Harness.Boot());
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            PlayerProfile.Currency.Increase(config.Energy_StorePCCost);
            int currency = PlayerProfile.Currency.Current;
            // Puts the bar one above MaxAllowed minus the amount gained. With an allowance of 100
            // and a gain of 20, that is 81, and a purchase would reach 101.
            PlayerProfile.Energy.Increase(config.Energy_MaxAllowed - config.Energy_StoreAmountGained + 1 - PlayerProfile.Energy.Current);

            EnergyStore store = OpenStore();
            Assert.True(store.TopBoxGetButton.GetComponent<ButtonGreyOut>().GreyOutOn);
            store.BuyEnergy();
            Assert.Equal(currency, PlayerProfile.Currency.Current);
            // The purchase was refused, so both values are unchanged.
            Assert.Equal(config.Energy_MaxAllowed - config.Energy_StoreAmountGained + 1, PlayerProfile.Energy.Current);

            // Spending some energy lets the store sell again.
            PlayerProfile.Energy.Spend(1);
            // After spending one unit, a purchase lands exactly on the allowance. The grey-out
            // clears while the store is still open.
            Assert.False(store.TopBoxGetButton.GetComponent<ButtonGreyOut>().GreyOutOn);
        }
    }
}
