/*
 * Tutorial battles are checked end to end: each test boots the harness, advances the NUF to a
 * battle step and enters a battle stage. The stage's Play loop steps the battle until a condition
 * holds or a step cap runs out. Tutorial swaps in hand-built step definitions through the callback
 * that BattleStage.Enter receives, so the popup text and button are known to the asserts.
 */
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = BattleController.State;
using Step = Profile.ProfileNUF.NUFStep;

namespace Game.Tests
{
    /// <summary>
    /// Job 29: a tutorial battle is tuned by its NUF settings, paused by the tutorial's blocking
    /// popup, and ends with the settings' fixed rewards instead of a match result; the NUF moves on.
    /// </summary>
    [Collection("Engine")]
    public class Job29NUFBattleTests
    {
        /// <summary>
        /// Builds one action keyed to a battle state; the empty object arrays mean the action has
        /// no buttons to trigger, enable or hide.
        /// </summary>
        private static NUFBattleAction Action(State state, string text, string button)
        {
            return new NUFBattleAction
            {
                BattleState = state,
                Text = text,
                PopupOptions = new NUFPopup.PopupOptions { Button = button },
                PointyFingerOptions = new NUFPointyFinger.FingerOptions(),
                TriggerButtons = new GameObject[0],
                EnabledButtons = new GameObject[0],
                HiddenObjects = new GameObject[0],
            };
        }

        /// <summary>The battle scene's NUF controller with the first battle's steps.</summary>
        private static void Tutorial(GameObject root, out NUFBattleFlowController nuf, out GameObject ok)
        {
            // The true argument includes inactive children, so the controller is found even if its
            // object is not active yet.
            nuf = root.GetComponentInChildren<NUFBattleFlowController>(true);
            ok = GameScenes.Child(nuf.Popup, "OK");
            // The test later passes this OK object to nuf.Advance to close the blocking popup.
            ok.AddComponent<Button>();
            // The FirstBattle step shows "Pick a card" at monster selection, then has a textless
            // action at GameOverWin; FirstBattleResults has no actions.
            nuf.Definitions = new[]
            {
                new NUFBattleStepDefinition { NUFStep = Step.FirstBattle, Screen = nuf.transform, Actions = new[] { Action(State.MonsterSelectAction, "Pick a card", "OK"), Action(State.GameOverWin, null, null) } },
                new NUFBattleStepDefinition { NUFStep = Step.FirstBattleResults, Screen = nuf.transform, Actions = new NUFBattleAction[0] },
            };
        }

        [Fact]
        public void TutorialBattles()
        {
            Assert.True(Harness.Boot());
            Job28NUFFlowTests.AdvanceTo(Step.FirstBattle);
            int tokens = PlayerProfile.Tokens.Current;
            ProfileMonster monster = PlayerProfile.Monster;
            NUFBattleFlowController nuf = null;
            GameObject ok = null;
            // nuf and ok stay null until Enter runs the callback with the battle's root, so they
            // are read only after this line.
            BattleStage stage = BattleStage.Enter(root => Tutorial(root, out nuf, out ok));
            stage.Tap = Job09BattleTests.Perfect;
            BattleResults results = stage.Root.GetComponentInChildren<BattleResults>();
            NUFPopup popup = nuf.Popup.GetComponent<NUFPopup>();
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();

            // The tutorial's city and its blocking popup: the battle waits for the popup's button.
            Assert.True(stage.Play(() => popup.Visible, x => { }, 1000));
            Assert.Equal(60, city.MaxHealth);
            Assert.Equal("Pick a card", popup.Text);
            // The condition never holds, so all 30 steps run; the next asserts show the battle
            // stayed in monster selection while the popup was up.
            stage.Play(() => false, x => { }, 30);
            Assert.Equal(State.MonsterSelectAction, stage.Controller.CurrentState);
            Assert.True(popup.Visible);
            nuf.Advance(ok);
            Assert.False(popup.Visible);
            // One frame lets the battle resume after the popup closes, before the first card is
            // played.
            Engine.RunFrame();
            Job09BattleTests.FirstCard(stage);

            // Won: the fixed rewards, no match submitted, and the tutorial moves past the results.
            Assert.True(stage.Play(() => PlayerProfile.NUF.CurrentStep == Step.GiftPremiumCurrency, Job09BattleTests.FirstCard, 4000));
            Assert.Equal(State.GameOverWin, stage.Controller.CurrentState);
            Assert.Equal(tokens + 100, PlayerProfile.Tokens.Current);
            Assert.Equal(50, monster.Exp);
            Assert.Equal("+50 XP", results.ExperienceReward.text);
            // Neither flag is set, so no match result went to the server.
            Assert.False(MatchResults.Instance.ResultsSuccess || MatchResults.Instance.ResultsFailed);
        }

        /// <summary>
        /// Each row gives a step, the city health expected at monster selection, and whether
        /// critical hits and megazone points are on.
        /// </summary>
        [Theory]
        [InlineData(Step.FirstBattle, 60, false)]
        [InlineData(Step.SecondBattle, 90, true)]
        public void EachTutorialBattleIsTunedByItsSettings(Step step, int cityHealth, bool extras)
        {
            Assert.True(Harness.Boot());
            Job28NUFFlowTests.AdvanceTo(step);
            BattleStage stage = BattleStage.Enter();
            // Waiting for either selection state means that if city selection came first, the next
            // assert fails rather than the wait running out.
            Assert.True(stage.Play(() => stage.Controller.CurrentState == State.MonsterSelectAction || stage.Controller.CurrentState == State.CitySelectAction, x => { }, 1000));

            Assert.Equal(State.MonsterSelectAction, stage.Controller.CurrentState);
            Assert.Equal(cityHealth, stage.Context.City.GetComponent<HealthComponent>().CurrentHealth);
            Assert.Equal(extras, stage.Context.CriticalHitManager.Enabled);
            Assert.Equal(extras, stage.Context.MegazonePointManager.Enabled);
            Assert.False(stage.Interactions.InteractionToggle.activeSelf);
            Assert.IsType<NUFDefenseDeckAI>(stage.Context.DefenseDeck.AI);
        }
    }
}
