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
        /// <summary>Registers a copy of every shipped interaction asset at another difficulty, as the Interactions folder holds them.</summary>
        private static void RegisterDifficulty(Difficulty difficulty)
        {
            foreach (InteractionParams shipped in Resources.LoadAll<InteractionParams>("Data/Interactions"))
            {
                if (shipped.Difficulty == Difficulty.Easy)
                {
                    InteractionParams copy = ScriptableObject.CreateInstance<InteractionParams>();
                    copy.Data = shipped.Data;
                    copy.Difficulty = difficulty;
                    Resources.Register("Data/Interactions/" + shipped.Data.Type + difficulty, copy);
                }
            }
        }

        private static BattleStage ToInteraction(System.Func<InteractionComponent, bool> tap, Difficulty initial)
        {
            Assert.True(Harness.Boot());
            Random.seed = 10;
            RegisterDifficulty(Difficulty.Medium);
            BattleStage stage = BattleStage.Build(s => s.Interactions.DifficultyManager.InitialDifficulty = initial);
            stage.Tap = tap;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterStartInteraction, Job09BattleTests.FirstCard));
            return stage;
        }

        private static InteractionType CardType(BattleStage stage)
        {
            return (InteractionType)((AttackCard)stage.Context.AttackDeck.CurrentCard.GetComponent<CardPopulator>().Card).InteractionID;
        }

        [Fact]
        public void InteractionsMegazone()
        {
            BattleStage stage = ToInteraction(i => i.CalculateAccuracy() >= 1f, Difficulty.Easy);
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
            // The next interaction of that kind is one step harder.
            Assert.Equal(Difficulty.Medium, stage.Interactions.DifficultyManager.GetInteractionParams(CardType(stage)).Difficulty);
        }

        [Fact]
        public void MissedInteractionGivesTheLowestBoostAndNoPoints()
        {
            BattleStage stage = ToInteraction(i => false, Difficulty.Medium);
            BattleEffect effect = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            float before = effect.RawCalculatedDamage;

            // Nobody taps: the mini-game times out and the battle still moves on to the attack.
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, Job09BattleTests.FirstCard));

            Assert.Equal(0f, stage.Interactions.InteractionResult.Percentage);
            Assert.Equal(before * (float)RemoteConfigManager.Instance.ConfigGame.BoostMin, effect.RawCalculatedDamage, 3);
            Assert.Equal(0, TemporaryRewards.Instance.BattlePerfectInteractions);
            Assert.Equal(0, stage.Megazone.CurrentMegazonePoints);
            Assert.Equal(Difficulty.Easy, stage.Interactions.DifficultyManager.GetInteractionParams(CardType(stage)).Difficulty);
        }

        [Fact]
        public void DifficultyStepsStayBetweenEasyAndVeryHard()
        {
            Harness.Fresh();
            RegisterDifficulty(Difficulty.Medium);
            RegisterDifficulty(Difficulty.Hard);
            RegisterDifficulty(Difficulty.VeryHard);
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
            // A level with no assets falls back to Easy.
            difficulty.UpdateDifficulty(InteractionType.Tapping, 1f);
            Assert.Equal(Difficulty.Easy, difficulty.GetInteractionParams(InteractionType.Tapping, Difficulty.Provoke).Difficulty);
        }

        [Fact]
        public void FullMegazoneUnlocksTheButtonAndItsAttackHitsTheCity()
        {
            Assert.True(Harness.Boot());
            Random.seed = 10;
            BattleStage stage = BattleStage.Build();
            stage.Tap = i => i.CalculateAccuracy() >= 1f;
            MegazonePointManager megazone = stage.Megazone;
            GameObject button = new GameObject("MegazoneButton");
            MegazoneButtonTrigger trigger = button.AddComponent<MegazoneButtonTrigger>();
            trigger.MegazonePointManager = megazone;

            // A charge past the maximum stops at it; once the bar is there the button unlocks.
            megazone.IncreaseMegazonePoints(megazone.MaxMegazonePoints + 50, megazone.OnNonInteractionPointsFinished);
            Assert.Equal(megazone.MaxMegazonePoints, megazone.CurrentMegazonePoints);
            Assert.True(megazone.Animator.GetBool("BarFull"));
            Engine.RunUntil(() => megazone.MegazoneButton.AllowTap, 100);
            Assert.True(megazone.Animator.IsTriggerSet("Activate1"));

            // The player taps the button on its turn (a tap outside the selection is ignored).
            trigger.OnClick();
            Assert.Equal(0, TemporaryRewards.Instance.BattleMegazonesUsed);
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();
            int cityBefore = city.CurrentHealth;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterSelectAction, Job09BattleTests.FirstCard));
            trigger.OnClick();
            megazone.OnMegazoneTapAnimation();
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
