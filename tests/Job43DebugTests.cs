/*
 * Drives the debug tools and checks their effects. The debug profile buttons change currency,
 * tokens, city and monster levels, and the top tier count. A debug menu is assembled in code,
 * opened and closed by four-finger touches, and its panels' printed text is checked. The memory
 * dump's file output is checked against known asset sizes. Sending an energy gift is checked
 * through the local server's stored messages.
 */
using System.Linq;
using Inbox;
using MelriLor.PCubed;
using Profile;
using Start;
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
            // The values are snapshotted first because every later assertion is relative to them.
            int currency = PlayerProfile.Currency.Current;
            int tokens = PlayerProfile.Tokens.Current;
            int city = PlayerProfile.City.Level;
            ProfileMonster monster = PlayerProfile.MonsterArray[(int)Data.MonsterID.Ferocious];
            int monsterLevel = monster.Level;

            // The two changes give a net +100 - 30 = +70, as asserted below.
            debug.ChangePremiumCurrency(100);
            debug.ChangePremiumCurrency(-30);
            // This would take tokens to -1, yet the count is asserted unchanged: the change is
            // refused rather than clamped to zero.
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
            // Unlike tokens, this is clamped: any count minus 5 lands at 0. No inbox message is
            // posted for the lowering.
            debug.ChangeTopTierCount(-5);
            Assert.Equal(0, PlayerProfile.PCubed.TopTierCount);
            Assert.Equal(messages, PersistentObjectComponent<InboxManager>.Instance.GameMessages.Count);
            debug.ChangeTopTierCount(2);
            Assert.Equal(2, PlayerProfile.PCubed.TopTierCount);
        }

        /// <summary>A titled panel under the menu's node, its content toggle on.</summary>
        private static T Panel<T>(GameObject node, string title) where T : DebugTriggerListener
        {
            // Each panel gets its own child under the menu's node, with its content toggle on and
            // its title set from the same string.
            GameObject go = GameScenes.Child(node, title);
            go.AddComponent<Toggle>().isOn = true;
            T panel = go.AddComponent<T>();
            GameScenes.Set(panel, "Title", title);
            return panel;
        }

        [Fact]
        public void DebugMenuOpensOnFourTouchesWithItsPanelsAndPrintsMemory()
        {
            Assert.True(Harness.Boot());
            BattleStage battle = BattleStage.Enter();
            Assert.True(battle.Play(() => battle.Controller.CurrentState == BattleController.State.MonsterSelectAction, s => { }));
            GameObject menu = new GameObject("DebugMenu");
            // The menu stays inactive while its parts are added and is activated afterwards; after
            // one frame its node is expected hidden.
            menu.SetActive(false);
            GameObject node = GameScenes.Child(menu, "Node");
            menu.AddComponent<VisualContent>().Node = node;
            menu.AddComponent<DebugTrigger>();
            // The PCubed panel is added without the helper, so it has no title or toggle; its Text
            // is the first one found.
            GameScenes.Child(node, "PCubed").AddComponent<DebugPCubed>();
            Panel<DebugBattleController>(node, "Battle").Controller = battle.Controller;
            Panel<DebugBattleDeckList>(node, "Cards").Deck = battle.Context.AttackDeck;
            Panel<DebugBattleDeckSignals>(node, "Signals").GameDeck = battle.Context.AttackDeck;
            Panel<DebugBattleBuffList>(node, "Buffs").BuffList = battle.Context.Monster.GetComponent<BuffList>();
            Panel<DebugBattleTimeline>(node, "Timelines").EventTimelineManager = battle.Controller.EventTimelineManager;
            menu.SetActive(true);
            Engine.RunFrame();
            Assert.False(node.activeSelf);

            Touch finger = new Touch { phase = TouchPhase.Began };
            Input.SetTouches(finger, finger, finger, finger);
            Engine.RunFrame();

            Assert.True(node.activeSelf);
            // The indices follow the order the children were added: PCubed, Battle, Cards,
            // Signals, Buffs, Timelines.
            Text[] texts = node.GetComponentsInChildren<Text>();
            Assert.Contains("PCubed ID: " + PlayerProfile.PCubed.PCubedID, texts[0].text);
            Assert.Equal("Battle\nState: MonsterSelectAction\nAction: None\n", texts[1].text);
            Assert.Matches("^Cards\nDeck \\(9\\):\n  \\d+ \\w+ \\w+\n(.|\n)*Hand \\(3\\):\n", texts[2].text);
            Assert.Equal("Signals\nOnCardDealt 1/1:\n\n", texts[3].text);
            Assert.StartsWith("Buffs\nCriticalBuff (Positive)\nElementalBuff (Positive)\n", texts[4].text);
            Assert.StartsWith("Timelines\nMonsterAttackFlow\n  0: 1 calls\n", texts[5].text);

            // The touches are cleared for one frame before the second four-finger press, which
            // closes the menu.
            Input.SetTouches();
            Engine.RunFrame();
            Input.SetTouches(finger, finger, finger, finger);
            Engine.RunFrame();
            Assert.False(node.activeSelf);

            // The loaded assets: a 4x4 texture, a material, a two-vertex mesh and a clip.
            Object[] assets = { new Texture2D(4, 4), new Material((Shader)null), new Mesh { vertices = new Vector3[2] }, new AnimationClip() };
            foreach (Object asset in assets)
            {
                asset.name = "Asset";
                Resources.Register("Test/" + asset.GetType().Name, asset);
            }
            new GameObject("Memory").AddComponent<DebugMemory>().PrintMemory();
            // Each line of memory.txt ends in a newline, so turning newlines into commas leaves a
            // trailing comma.
            string memory = System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "memory.txt"));
            Assert.Equal("Texture Asset: 64,Texture total: 64,Material Asset: 0,Material total: 0,Mesh Asset: 24,Mesh total: 24,AnimationClip Asset: 0,AnimationClip total: 0,",
                memory.Replace(System.Environment.NewLine, ","));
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
            // Single also asserts that exactly one message arrived.
            var message = LocalServer.Current.GetMessages(friend).Single();
            Assert.Equal((long)PCubedMessageType.PCubedEnergyReward, System.Convert.ToInt64(message["MessageType"]));
            Assert.Equal(PlayerProfile.PCubed.PCubedID, System.Convert.ToInt64(message["ID"]));
            Assert.Equal("Energy gift", message["push_title"]);
            // The push text is built from the sender's name stored in the same message.
            Assert.Equal(message["Name"] + " sent you energy!", message["push_message"]);
        }
    }
}
