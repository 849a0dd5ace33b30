/*
 * Tests how experience raises a monster's level, stats, milestone and energy, and shares three
 * helpers with the monster hub and city hub tests: a stat-level sum, an in-memory portrait library
 * and a wired level-up rondel. Each test boots the harness, then acts on PlayerProfile.Monster and
 * checks the profile, the TemporaryRewards level data and the rondel's text and animator. Config
 * limits such as the stat cap and level cap are lowered on the live RemoteConfigGame before any
 * experience is added, so they must be set first.
 */
using MelriLor.Core.Storage;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 13: monster XP and level-up (ProfileMonster.AddExperience, the level-up rondel and controller).
    /// </summary>
    [Collection("Engine")]
    public class Job13MonsterLevelUpTests
    {
        /// <summary>Sum of every stat level of a monster.</summary>
        internal static int StatLevels(ProfileMonster m)
        {
            // Adds the six named stat levels and every element multiplier level, so one stat pick
            // anywhere raises the total by exactly one; the level-up test compares totals before
            // and after instead of naming which stat was picked.
            int sum = m.MegazoneAtkDmgLvl + m.MegazoneChargeRateLvl + m.CriticalDmgLvl + m.CriticalChanceLvl + m.InteractionBuffLvl + m.GatchaChanceLvl;
            foreach (int e in m.ElementMultiplierLvls)
            {
                sum += e;
            }
            return sum;
        }

        /// <summary>The monster graphics library asset: each monster's portraits (blank art).</summary>
        internal static MonsterGraphicsLibrary Graphics()
        {
            // Built in memory with CreateInstance rather than loaded, and rebuilt on each call, so
            // callers never share one library.
            MonsterGraphicsLibrary lib = ScriptableObject.CreateInstance<MonsterGraphicsLibrary>();
            lib.Boathead = Portraits("Boathead");
            lib.Ferocious = Portraits("Ferocious");
            lib.Reginald = Portraits("Reginald");
            lib.Shigoto = Portraits("Shigoto");
            return lib;
        }

        private static MonsterGraphics Portraits(string name)
        {
            // A 1x1 texture serves as both the win and loss portrait; the UIPrefab path is
            // "Monsters/" plus the name, which is the path the monster hub test registers a
            // Boathead model under.
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            return new MonsterGraphics { UIPrefab = "Monsters/" + name, RondelPortrait = sprite, RondelPortraitLoss = sprite };
        }

        /// <summary>A MonsterLevelUpRondel as the feeding and monster screens hold it.</summary>
        internal static MonsterLevelUpRondel Rondel(GameObject parent)
        {
            return Start.GameScenes.Rondel(parent, Graphics());
        }

        [Fact]
        public void Job13_MonsterXpLevelUp()
        {
            Assert.True(Harness.Boot());
            ProfileMonster monster = PlayerProfile.Monster;
            Assert.Equal(1, monster.Level);
            // Leaves energy below its maximum, so the later check that it equals Max shows the
            // level-up refilled it.
            Assert.True(PlayerProfile.Energy.Spend(10));
            // Baseline for the one-point rise checked after the level-up.
            int stats = StatLevels(monster);

            GameObject screen = new GameObject("Feeding");
            MonsterLevelUpRondel rondel = Rondel(screen);
            // The rondel is told before and after the gain; the asserts then expect its Exp text
            // to begin with "+195" and its xpgain trigger to be set.
            rondel.DoBeforeXPGain();
            // 195 XP is level 2's threshold with the default config.
            monster.AddExperience(195);
            rondel.DoAfterXPGain();

            Assert.Equal(2, monster.Level);
            // One level gained gives one stat point, matching the single entry in StatsIncreased.
            Assert.Equal(stats + 1, StatLevels(monster));
            Assert.Equal(PlayerProfile.Energy.Max, PlayerProfile.Energy.Current);
            Assert.Single(PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData.StatsIncreased);
            Assert.StartsWith("+195", rondel.Exp.text);
            Assert.True(rondel.RondelAnimator.IsTriggerSet("xpgain"));

            // Kept across a restart.
            KeyValueStorage.Flush();
            // Flush writes to storage, Reload rereads it and PlayerProfile.Load rebuilds the
            // profile, so the checks below read saved values rather than the objects in memory.
            KeyValueStorage.Reload();
            PlayerProfile.Load();
            Assert.Equal(2, PlayerProfile.Monster.Level);
            Assert.Equal(195, PlayerProfile.Monster.Exp);
        }

        [Fact]
        public void MilestoneRaisesEveryStatToTheCapAndPaysCurrencyOnceShown()
        {
            Assert.True(Harness.Boot());
            RemoteConfigGame config = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
            // A cap of 2 gives the milestone a small known target for every stat.
            config.Exp_MonsterStatCap = 2;
            ProfileMonster monster = PlayerProfile.Monster;
            int premium = PlayerProfile.Currency.Current;

            // 7020 XP reaches level 10: eight single stat picks, then the milestone.
            monster.AddExperience(7020);

            Assert.Equal(10, monster.Level);
            Assert.Equal(2, monster.Milestone);
            Assert.Equal(2, PlayerProfile.Level.Level);
            Assert.True(PersistentObjectComponent<TemporaryRewards>.Instance.MonsterLevelData.MilestoneIncreased);
            Assert.Equal(2, monster.MegazoneAtkDmgLvl);
            Assert.Equal(2, monster.GatchaChanceLvl);
            // Element levels may stay below the cap but none may pass it.
            foreach (int level in monster.ElementMultiplierLvls)
            {
                Assert.True(level <= 2);
            }

            // The feeding level-up controller shows the stats a second after the rondel reaches its target.
            GameObject go = new GameObject("LevelUp");
            // Inactive while the component is added and its rondel assigned, so the controller
            // does not start before LevelUpRondel is set.
            go.SetActive(false);
            FeedingLevelupController controller = go.AddComponent<FeedingLevelupController>();
            controller.LevelUpRondel = Rondel(go);
            go.SetActive(true);
            // Called directly in place of the rondel's own callback; the 40 frames give the
            // controller time to pass its delay before the currency and trigger are checked.
            controller.OnRondelTargetReached();
            Engine.RunFrames(40);
            // The milestone pays exactly PC_ForMilestone once, through the controller and not
            // through AddExperience.
            Assert.Equal(premium + (int)config.PC_ForMilestone, PlayerProfile.Currency.Current);
            Assert.True(go.GetComponent<Animator>().IsTriggerSet("multiStat.enter"));
        }

        [Fact]
        public void NoExperienceBeyondTheLevelCap()
        {
            Assert.True(Harness.Boot());
            PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Exp_LevelCap = 3;
            ProfileMonster monster = PlayerProfile.Monster;

            // Far more than the cap needs, so the level stops at 3 whatever the thresholds are.
            monster.AddExperience(100000);
            Assert.Equal(3, monster.Level);
            int exp = monster.Exp;
            // At the cap further experience is dropped altogether: Exp stays the same as well as
            // the level.
            monster.AddExperience(500);
            Assert.Equal(3, monster.Level);
            Assert.Equal(exp, monster.Exp);
        }
    }
}
