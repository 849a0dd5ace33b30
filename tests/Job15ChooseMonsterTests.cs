/*
 * Tests choosing and unlocking monsters on a monster hub assembled entirely in code. Screen builds
 * the hub while it is inactive, fills every reference MonsterStatsPopulator, the per-monster tabs
 * and the buy button use, wires it and only then activates it. The tests tap tabs through
 * ButtonSelectMonster.OnTap and buy through the hub, then check ownership, the current monster
 * index, token balance, which panels and buttons are active, animator triggers and the values
 * written to KeyValueStorage.
 */
using System.Reflection;
using MelriLor.Core.Storage;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 15: choosing and unlocking a monster (MonsterStatsPopulator, ButtonSelectMonster, ButtonBuyMonster).
    /// </summary>
    [Collection("Engine")]
    public class Job15ChooseMonsterTests
    {
        private static MonsterStatsPopulator Screen()
        {
            GameObject screen = new GameObject("MonsterHub");
            // Kept inactive until every field below is set, so no component starts with empty
            // references.
            screen.SetActive(false);
            MonsterStatsPopulator hub = screen.AddComponent<MonsterStatsPopulator>();
            hub.MonsterGraphicsLibrary = Job13MonsterLevelUpTests.Graphics();
            hub.LevelUpRondel = Job13MonsterLevelUpTests.Rondel(screen);
            hub.MonsterDisplay = GameScenes.Add<ResourceAsyncLoader>(screen, "MonsterDisplay");
            hub.MonsterDisplay.AutoReplace = true;
            // Nine stat displays, each an Animator on its own child object.
            hub.StatDisplays = new Animator[9];
            for (int i = 0; i < hub.StatDisplays.Length; i++)
            {
                hub.StatDisplays[i] = GameScenes.Add<Animator>(screen, "Stat" + i);
            }
            hub.StatIconLibrary = ScriptableObject.CreateInstance<StatIconLibrary>();
            MonsterStatsLibrary stats = new MonsterStatsLibrary();
            // Reflection fills every public field of MonsterStatsLibrary with an entry whose
            // string IDs are built from the field name, so a field named X gets "ID_X_PRE" and
            // "ID_X_POST".
            foreach (FieldInfo f in typeof(MonsterStatsLibrary).GetFields())
            {
                f.SetValue(stats, new MonsterStatsLibrary.StatEntry { BioPrefixID = "ID_" + f.Name + "_PRE", BioPostfixID = "ID_" + f.Name + "_POST" });
            }
            hub.StatIconLibrary.MonsterStats = stats;
            // One tab per monster, with MonsterID equal to its index, so MonsterButtons[i]
            // previews monster i.
            hub.MonsterButtons = new ButtonSelectMonster[PlayerProfile.NumMonsters];
            for (int i = 0; i < hub.MonsterButtons.Length; i++)
            {
                ButtonSelectMonster tab = GameScenes.Add<ButtonSelectMonster>(screen, "Monster" + i);
                tab.MonsterID = i;
                tab.MonsterStats = hub;
                tab.DarkTab = GameScenes.Child(tab.gameObject, "Dark");
                tab.UnlockNotification = GameScenes.Child(tab.gameObject, "Unlock");
                hub.MonsterButtons[i] = tab;
            }
            // The locked button gets both the buy logic and a ButtonTrigger; its VFX starts
            // inactive so the unlock test can see it switched on.
            GameObject locked = GameScenes.Child(screen, "LockedButton");
            hub.LockedButton = locked.AddComponent<ButtonBuyMonster>();
            locked.AddComponent<ButtonTrigger>();
            hub.LockedButton.PriceText = GameScenes.Add<Text>(locked, "Price");
            hub.LockedButton.MonsterAnimTrigger = GameScenes.Add<MonsterAnimationTrigger>(locked, "Model");
            hub.LockedButton.MonsterAnimTrigger.gameObject.AddComponent<Animator>();
            hub.LockedButton.TriggerName = "unlock";
            hub.LockedButton.UnlockVFX = GameScenes.Child(locked, "VFX");
            hub.LockedButton.UnlockVFX.SetActive(false);
            hub.LockedButton.VFXDelay = 2f;
            // Called while the screen is still inactive, after every field is set.
            SceneParts.Wire(hub);
            screen.SetActive(true);
            return hub;
        }

        [Fact]
        public void Job15_ChooseUnlockMonster()
        {
            Assert.True(Harness.Boot());
            // Registers a model at the UIPrefab path the shared graphics library gives Boathead,
            // so previewing that monster has something to load.
            Resources.Register("Monsters/Boathead", Engine.NewPrefab("BoatheadModel"));
            // A new player (tutorial step ChooseMonster) owns no monster: the first one is free.
            Assert.Equal(0, PlayerProfile.NumOwnedMonsters);
            MonsterStatsPopulator hub = Screen();

            // Tapping a monster previews it; the free buy button shows.
            hub.MonsterButtons[2].OnTap();
            Engine.RunFrames(40);
            Assert.True(hub.LockedPanel.activeSelf);
            Assert.True(hub.BuyMonsterButton.activeSelf);
            Assert.Equal("Boathead", hub.Name.text);
            Assert.Equal(1, hub.MonsterDisplay.transform.childCount);
            // The first buy is free: tokens stay at 1000 and the bought monster becomes current.
            hub.BuyMonster();
            Assert.True(PlayerProfile.MonsterArray[2].IsOwned);
            Assert.Equal(2, PlayerProfile.CurrentMonsterIndex);
            Assert.Equal(1000, PlayerProfile.Tokens.Current);
            Assert.True(hub.StatsPanel.activeSelf);
            Assert.True(hub.NextButton.activeSelf);

            // The second monster costs tokens; the priced unlock button shows.
            PlayerProfile.Tokens.Increase(4000);
            hub.MonsterButtons[1].OnTap();
            // Previewing a monster not yet owned leaves the current choice unchanged.
            Assert.Equal(2, PlayerProfile.CurrentMonsterIndex);
            Assert.True(hub.LockedButton.gameObject.activeSelf);
            Assert.Equal("4,000", hub.LockedButton.PriceText.text);
            hub.BuyMonster();
            Assert.True(PlayerProfile.MonsterArray[1].IsOwned);
            Assert.Equal(1, PlayerProfile.CurrentMonsterIndex);
            Assert.Equal(1000, PlayerProfile.Tokens.Current);
            Assert.True(hub.LockedButton.UnlockVFX.activeSelf);
            Assert.True(hub.LockedButton.MonsterAnimTrigger.GetComponent<Animator>().IsTriggerSet("unlock"));

            // Owned monsters can be chosen; ownership and choice are in the saved file.
            hub.MonsterButtons[2].OnTap();
            Assert.Equal(2, PlayerProfile.CurrentMonsterIndex);
            PlayerProfile.Save();
            KeyValueStorage.Reload();
            // A fresh ProfileMonster for index 1 loaded after Reload shows ownership comes from
            // storage; "MonCurrent" is read with a default of -1, so a missing key fails the
            // check.
            ProfileMonster saved = new ProfileMonster(1);
            saved.Load();
            Assert.True(saved.IsOwned);
            Assert.Equal(2, (int)KeyValueStorage.GetValue("MonCurrent", -1));
        }

        [Fact]
        public void SecondMonsterRefusedWithoutEnoughTokens()
        {
            Assert.True(Harness.Boot());
            MonsterStatsPopulator hub = Screen();
            // Buys without a tap first; the asserts below expect monster 0 to be the one taken.
            hub.BuyMonster();
            Animator ui = SceneParts.Flow;

            // With only 1000 tokens the second monster cannot be paid for: nothing is spent,
            // ownership and choice are unchanged, the flow animator gets insufficient_tokens.enter
            // and the locked panel stays up.
            hub.MonsterButtons[1].OnTap();
            hub.BuyMonster();

            Assert.False(PlayerProfile.MonsterArray[1].IsOwned);
            Assert.Equal(1000, PlayerProfile.Tokens.Current);
            Assert.Equal(0, PlayerProfile.CurrentMonsterIndex);
            Assert.True(ui.IsTriggerSet("insufficient_tokens.enter"));
            Assert.True(hub.LockedPanel.activeSelf);
        }
    }
}
