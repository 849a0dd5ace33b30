using Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 10: attack interactions and the megazone (InteractionsManager, DifficultyManager, the mini-games,
    /// MegazonePointManager).
    /// </summary>
    [Collection("Engine")]
    public class Job10InteractionsMegazoneTests
    {
        /// <summary>Boots and plays to the first mini-game (tapping: the hand's tapping card's).</summary>
        private static BattleStage ToInteraction(System.Func<InteractionComponent, bool> tap, Difficulty initial, bool tapping = false)
        {
            Assert.True(Harness.Boot());
            Random.seed = 10;
            BattleStage stage = BattleStage.Enter(root => root.GetComponentInChildren<DifficultyManager>(true).InitialDifficulty = initial);
            stage.Tap = tap;
            System.Action<BattleStage> choose = s => s.Context.AttackDeck.ChooseCard(s.Context.AttackDeck.Hand.Find(c => !tapping || Kind(c) == InteractionType.Tapping));
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterStartInteraction, choose));
            return stage;
        }

        private static InteractionType Kind(GameObject card)
        {
            return (InteractionType)((AttackCard)card.GetComponent<CardPopulator>().Card).InteractionID;
        }

        private static InteractionType CurrentKind(BattleStage stage)
        {
            return Kind(stage.Context.AttackDeck.CurrentCard);
        }

        [Fact]
        public void InteractionsMegazone()
        {
            BattleStage stage = ToInteraction(Job09BattleTests.Perfect, Difficulty.Easy);
            BattleEffect effect = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            float before = effect.RawCalculatedDamage;

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, Job09BattleTests.FirstCard));

            // A perfect tap: the boost for a perfect, a perfect counted, megazone points charged.
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            Assert.Equal(1f, stage.Interactions.InteractionResult.Percentage);
            Assert.Equal(before * (float)config.BoostPerfect, effect.RawCalculatedDamage, 3);
            Assert.Equal(1, TemporaryRewards.Instance.BattlePerfectInteractions);
            int points = Mathf.RoundToInt(100f * stage.Context.Monster.Monster.MegazoneChargeRate);
            Assert.True(points > 0);
            Assert.Equal(points, stage.Megazone.CurrentMegazonePoints);
            Assert.Equal(points, stage.Megazone.MegazonePointsBar.CurrentValue);
            Assert.False(stage.Megazone.MegazoneButton.AllowTap);
            Assert.Empty(stage.Interactions.InteractionObjects);
            // The next interaction of that kind is one step harder: the shipped Medium asset, shorter than Easy.
            InteractionParams next = stage.Interactions.DifficultyManager.GetInteractionParams(CurrentKind(stage));
            Assert.Equal(Difficulty.Medium, next.Difficulty);
            Assert.True(next.Data.Time < stage.Interactions.DifficultyManager.GetInteractionParams(CurrentKind(stage), Difficulty.Easy).Data.Time);

            // A few more good turns fill the bar before the battle ends.
            Assert.True(stage.Play(() => stage.Megazone.MegazoneButton.AllowTap || Job09BattleTests.Over(stage), Job09BattleTests.FirstCard, 4000));
            Assert.False(Job09BattleTests.Over(stage));
            Assert.Equal(stage.Megazone.MaxMegazonePoints, stage.Megazone.CurrentMegazonePoints);
        }

        [Fact]
        public void MissedInteractionGivesTheLowestBoostAndNoPoints()
        {
            // The player's tapping card: its bar starts empty and drains, so untouched it scores nothing.
            BattleStage stage = ToInteraction(i => false, Difficulty.Medium, true);
            Assert.Equal(InteractionType.Tapping, CurrentKind(stage));
            BattleEffect effect = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            float before = effect.RawCalculatedDamage;

            // Nobody taps: the mini-game times out and the battle still moves on to the attack.
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, Job09BattleTests.FirstCard));

            Assert.Equal(0f, stage.Interactions.InteractionResult.Percentage);
            Assert.Equal(before * (float)RemoteConfigManager.Instance.ConfigGame.BoostMin, effect.RawCalculatedDamage, 3);
            Assert.Equal(0, TemporaryRewards.Instance.BattlePerfectInteractions);
            Assert.Equal(0, stage.Megazone.CurrentMegazonePoints);
            Assert.Equal(Difficulty.Easy, stage.Interactions.DifficultyManager.GetInteractionParams(CurrentKind(stage)).Difficulty);
        }

        [Fact]
        public void DifficultyStepsStayBetweenEasyAndVeryHard()
        {
            Harness.Fresh();
            GameObject go = new GameObject("Difficulty");
            go.SetActive(false);
            DifficultyManager difficulty = go.AddComponent<DifficultyManager>();
            difficulty.InitialDifficulty = Difficulty.Hard;
            go.SetActive(true);

            for (int i = 0; i < 3; i++)
            {
                difficulty.UpdateDifficulty(InteractionType.Tapping, 1f);
            }
            Assert.Equal(Difficulty.VeryHard, difficulty.GetInteractionParams(InteractionType.Tapping).Difficulty);
            // Other kinds keep their own level.
            Assert.Equal(Difficulty.Hard, difficulty.GetInteractionParams(InteractionType.OneTouch).Difficulty);
            for (int i = 0; i < 5; i++)
            {
                difficulty.UpdateDifficulty(InteractionType.Tapping, 0.99f);
            }
            Assert.Equal(Difficulty.Easy, difficulty.GetInteractionParams(InteractionType.Tapping).Difficulty);
            // Every kind ships each level the steps reach and the provoked one.
            foreach (InteractionType kind in System.Enum.GetValues(typeof(InteractionType)))
            {
                foreach (Difficulty level in System.Enum.GetValues(typeof(Difficulty)))
                {
                    Assert.Equal(level, difficulty.GetInteractionParams(kind, level).Difficulty);
                }
            }
        }

        [Fact]
        public void FullMegazoneUnlocksTheButtonAndItsAttackHitsTheCity()
        {
            Assert.True(Harness.Boot());
            Random.seed = 10;
            BattleStage stage = BattleStage.Enter();
            stage.Tap = Job09BattleTests.Perfect;
            MegazonePointManager megazone = stage.Megazone;
            UnityEngine.Events.UnityEvent tap = megazone.MegazoneButton.OnTapped;

            // A charge past the maximum stops at it; once the bar is there the button unlocks.
            megazone.IncreaseMegazonePoints(megazone.MaxMegazonePoints + 50, megazone.OnNonInteractionPointsFinished);
            Assert.Equal(megazone.MaxMegazonePoints, megazone.CurrentMegazonePoints);
            Assert.True(megazone.Animator.GetBool("BarFull"));
            Engine.RunUntil(() => megazone.MegazoneButton.AllowTap, 100);
            Assert.True(megazone.Animator.IsTriggerSet("Activate1"));

            // The player taps the button on its turn (a tap outside the selection is ignored).
            tap.Invoke();
            Assert.Equal(0, TemporaryRewards.Instance.BattleMegazonesUsed);
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();
            int cityBefore = city.CurrentHealth;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterSelectAction, Job09BattleTests.FirstCard));
            tap.Invoke();
            Engine.RunFrame();
            Assert.Equal(BattleController.MonsterAction.Megazone, stage.Controller.SelectedAction);
            Assert.Equal(1, TemporaryRewards.Instance.BattleMegazonesUsed);
            Assert.Equal(0, megazone.CurrentMegazonePoints);
            Assert.False(megazone.MegazoneButton.AllowTap);

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.DeactivateHandSkills, s => { }));

            // Two perfect steps of the megazone sequence compound the boost on the monster's megazone damage.
            float boost = (float)RemoteConfigManager.Instance.ConfigGame.MegazoneBoostPerfect;
            int damage = Mathf.RoundToInt(stage.Context.Monster.Monster.MegazoneAtkDmg * boost * boost);
            Assert.Equal(damage, stage.Interactions.Megazone.Damage);
            Assert.Equal(cityBefore - damage, city.CurrentHealth);
        }
    }
}
