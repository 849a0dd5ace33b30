using System.Collections.Generic;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 11: card effects, buffs and the city AI (EffectFactory, BattleEffect and the effects, BuffList,
    /// GameDeckAI).
    /// </summary>
    [Collection("Engine")]
    public class Job11CardEffectsBuffsAITests
    {
        /// <summary>
        /// Boots, gives the player's own defence deck (the city when no match is chosen; ownCity: its health too) the cards in
        /// order, unshuffled, and an AI that always plays a card with a play skill.
        /// </summary>
        private static BattleStage CityWithDeck(bool ownCity, params int[] cards)
        {
            Assert.True(Harness.Boot());
            Random.seed = 11;
            PlayerSettings.Instance.Config.FightOwnDefenseDeck = ownCity;
            ProfileCardList deck = PlayerProfile.DefenseCards.Deck;
            deck.Clear();
            foreach (int card in cards)
            {
                deck.AddCard(card);
            }
            PlayerSettings.Instance.Config.IgnoreFirstShuffleDefense = true;
            RemoteConfigGame config = RemoteConfigManager.Instance.ConfigGame;
            config.AIBaseRandomChance = 0f;
            config.AIMaxRandomChance = 0f;
            AICondition condition = new AICondition { FunctionName = "PlaySkill", Points = 100 };
            config.AIConfigurations = new[] { new AIConfiguration { BaseChance = 1f, MaxChance = 1f, Conditions = new[] { condition } } };
            return BattleStage.Build();
        }

        private static int Id(GameObject card)
        {
            return card.GetComponent<CardPopulator>().Card.CardID;
        }

        [Fact]
        public void CardEffectsBuffsAI()
        {
            // Ember Tower (18, green): a hand skill buffing green cards and a blue poison.
            BattleStage stage = CityWithDeck(false, 18, 3, 0, 1, 2, 4, 5, 6, 7, 8, 9, 10);
            HealthComponent monster = stage.Context.Monster.GetComponent<HealthComponent>();
            GameDefenseDeck city = stage.Context.DefenseDeck;

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, Job09BattleTests.FirstCard));

            // The hand skill gives the green cards of the hand (itself and Vine Fence) its factor.
            GameObject fence = city.Hand.Find(c => Id(c) == 3);
            Assert.Equal(Mathf.RoundToInt(8 * 1.5f), fence.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage);
            Assert.Equal(Mathf.RoundToInt(8 * 1.5f).ToString("N0"), fence.GetComponent<CardPopulator>().DamageText.text);
            // The AI weighs the hand and plays the only card with a play skill.
            Assert.Equal(18, Id(city.CurrentCard));
            Assert.Equal(100, city.AI.AIWeightings[0].Points);
            Assert.Equal(3, city.AI.AIWeightings.Count);

            BattleEffect attack = city.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterStartInteraction, Job09BattleTests.FirstCard));
            int hit = attack.CalculatedDamage;
            Assert.Equal(monster.MaxHealth - hit, monster.CurrentHealth);

            // The hit leaves a poison on the monster: half the hit a turn, for three turns.
            PoisonBuff poison = monster.GetComponent<BuffList>().Get<PoisonBuff>();
            Assert.NotNull(poison);
            Assert.Equal(Buff.BuffType.Negative, poison.Type);
            Assert.Equal(hit * 0.5f, poison.DamagePerTurn, 3);
            Assert.Equal(1, stage.Context.Monster.GetComponentInChildren<MonsterAttackLocator>().PoisonLocator.childCount);
            Assert.Equal(poison.TurnExpiry.ToString(), stage.Context.HUD.AttaboyManager.MonsterPoisonAttaboys.TurnsText.text);

            // The status phase ticks it once.
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.EndTurn, Job09BattleTests.FirstCard));
            Assert.Equal(monster.MaxHealth - hit - Mathf.RoundToInt(poison.DamagePerTurn), monster.CurrentHealth);
            Assert.Equal(2, poison.TurnExpiry);
        }

        [Fact]
        public void HasteLetsTheSecondSideAttackFirst()
        {
            // Crown Fence (24) plays Haste; against its own city the monster (equal health) moves first.
            BattleStage stage = CityWithDeck(true, 24, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
            List<BattleController.State> order = new List<BattleController.State>();
            BattleController.State last = BattleController.State.None;

            Assert.True(stage.Play(() =>
            {
                if (stage.Controller.CurrentState != last)
                {
                    last = stage.Controller.CurrentState;
                    order.Add(last);
                }
                return last == BattleController.State.DeactivateHandSkills;
            }, Job09BattleTests.FirstCard));

            Assert.True(order.IndexOf(BattleController.State.MonsterSelectAction) < order.IndexOf(BattleController.State.CitySelectAction));
            Assert.Equal(24, Id(stage.Context.DefenseDeck.CurrentCard));
            Assert.True(order.IndexOf(BattleController.State.CityAttack) < order.IndexOf(BattleController.State.MonsterStartInteraction));
            Assert.True(stage.Controller.TurnController.IsCityFirst);
        }
    }
}
