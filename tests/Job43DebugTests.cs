using System.Linq;
using Inbox;
using MelriLor.PCubed;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 43: the debug buttons change the profile and send real messages on demand.
    /// </summary>
    [Collection("Engine")]
    public class Job43DebugTests
    {
        [Fact]
        public void DebugProfileChangesProfile()
        {
            Assert.True(Harness.Boot());
            DebugProfile debug = new GameObject("DebugOptions").AddComponent<DebugProfile>();
            int currency = PlayerProfile.Currency.Current;
            int tokens = PlayerProfile.Tokens.Current;
            int city = PlayerProfile.City.Level;
            ProfileMonster monster = PlayerProfile.MonsterArray[(int)Data.MonsterID.Ferocious];
            int monsterLevel = monster.Level;

            debug.ChangePremiumCurrency(100);
            debug.ChangePremiumCurrency(-30);
            debug.ChangeVirtualCurrency(-tokens - 1);
            debug.ChangeCityLevel(2);
            DebugMonsterLevelData levels = new GameObject("Levels").AddComponent<DebugMonsterLevelData>();
            levels.Monster = Data.MonsterID.Ferocious;
            levels.Amount = 1;
            debug.ChangeMonsterLevel(levels);

            Assert.Equal(currency + 70, PlayerProfile.Currency.Current);
            Assert.Equal(tokens, PlayerProfile.Tokens.Current);
            Assert.Equal(city + 2, PlayerProfile.City.Level);
            Assert.Equal(monsterLevel + 1, monster.Level);

            // The top tier count never goes below zero; a raise posts a bragging message.
            int messages = PersistentObjectComponent<InboxManager>.Instance.GameMessages.Count;
            debug.ChangeTopTierCount(-5);
            Assert.Equal(0, PlayerProfile.PCubed.TopTierCount);
            Assert.Equal(messages, PersistentObjectComponent<InboxManager>.Instance.GameMessages.Count);
            debug.ChangeTopTierCount(2);
            Assert.Equal(2, PlayerProfile.PCubed.TopTierCount);
        }

        [Fact]
        public void SendEnergyRewardWithPush()
        {
            Assert.True(Harness.Boot());
            long friend = LocalServer.Current.AddUser("Friend", null, 1);
            DebugSendEnergyReward send = new GameObject("SendEnergy").AddComponent<DebugSendEnergyReward>();
            send.PCubedID = new GameObject("Id").AddComponent<Text>();

            // A typed id that is not a number sends nothing.
            send.PCubedID.text = "friend";
            send.OnClick();
            Engine.RunFrames(5);
            Assert.Empty(LocalServer.Current.GetMessages(friend));

            send.PCubedID.text = friend.ToString();
            send.OnClick();
            Engine.RunFrames(5);
            var message = LocalServer.Current.GetMessages(friend).Single();
            Assert.Equal((long)PCubedMessageType.PCubedEnergyReward, System.Convert.ToInt64(message["MessageType"]));
            Assert.Equal(PlayerProfile.PCubed.PCubedID, System.Convert.ToInt64(message["ID"]));
            Assert.Equal("Energy gift", message["push_title"]);
            Assert.Equal(message["Name"] + " sent you energy!", message["push_message"]);
        }
    }
}
