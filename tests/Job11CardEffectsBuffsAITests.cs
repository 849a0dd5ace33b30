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
            return Battle(null, null, ownCity, cards);
        }

        /// <summary>
        /// As CityWithDeck; attack (when given) is the player's monster deck, unshuffled.
        /// </summary>
        private static BattleStage Battle(int[] attack, System.Action<GameObject> adjust, bool ownCity, params int[] cards)
        {
            Assert.True(Harness.Boot());
            if (attack != null)
            {
                PlayerProfile.AttackCards.Deck.Clear();
                foreach (int card in attack)
                {
                    PlayerProfile.AttackCards.Deck.AddCard(card);
                }
                PlayerSettings.Instance.Config.IgnoreFirstShuffleAttack = true;
            }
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
            return BattleStage.Enter(adjust);
        }

        /// <summary>The player's choices: the hand card with the given id, one a turn.</summary>
        private static System.Action<BattleStage> Plays(params int[] ids)
        {
            int turn = 0;
            return s =>
            {
                int id = ids[turn++];
                s.Context.AttackDeck.ChooseCard(s.Context.AttackDeck.Hand.Find(c => Id(c) == id));
            };
        }

        /// <summary>Plays up to the end of the current turn.</summary>
        private static void EndOfTurn(BattleStage stage, System.Action<BattleStage> choose)
        {
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.EndTurn, choose));
            Assert.True(stage.Play(() => stage.Controller.CurrentState != BattleController.State.EndTurn, choose));
        }

        private static HealthComponent Health(Component side)
        {
            return side.GetComponent<HealthComponent>();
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
        public void CityAIChoosesByTheServedConfigurations()
        {
            Assert.True(Harness.Boot());
            Assert.NotEmpty(RemoteConfigManager.Instance.ConfigGame.AIConfigurations);
            Random.seed = 11;
            BattleStage stage = BattleStage.Enter();
            GameDefenseDeck city = stage.Context.DefenseDeck;

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, Job09BattleTests.FirstCard));

            // The hand was weighed (no random pick) and the best-weighted card is played.
            Assert.Equal(3, city.AI.AIWeightings.Count);
            Assert.Same(city.AI.AIWeightings[0].Card, city.CurrentCard);
            Assert.NotEmpty(city.AI.AIWeightings[0].SuccessfulConditions);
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

        [Fact]
        public void SaviourBlocksOneHitWithoutTheElementalAdvantage()
        {
            // Banner Fortress (23, red) plays Saviour. Fire Bolt (19, red: x1, green poison) is blocked with
            // its poison; Wave Jab (2, blue: x1.5) gets through.
            foreach (int card in new[] { 19, 2 })
            {
                BattleStage stage = Battle(new[] { card, 0, 1, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, null, true, 23, 0, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11);
                HealthComponent city = Health(stage.Context.City);
                BuffList buffs = stage.Context.City.GetComponent<BuffList>();
                Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, Plays(card)));
                Assert.NotNull(buffs.Get<SaviourBuff>());
                BattleEffect hit = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
                Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, Plays(card)));

                bool blocked = card == 19;
                Assert.Equal(blocked, hit.Saviour);
                Assert.Equal(blocked ? 1f : 1.5f, hit.ElementalMultiplier);
                Assert.True(hit.CalculatedDamage > 0 || blocked);
                Assert.Equal(blocked ? city.MaxHealth : city.MaxHealth - hit.CalculatedDamage, city.CurrentHealth);
                Assert.Null(buffs.Get<PoisonBuff>());
                // Used up by the block; otherwise gone at the turn's end.
                Assert.Equal(blocked, buffs.Get<SaviourBuff>() == null);
                EndOfTurn(stage, Plays(card));
                Assert.Null(buffs.Get<SaviourBuff>());
            }
        }

        [Fact]
        public void DrainHealsTheUserAndDrainThiefStealsIt()
        {
            // Own city, so the monster hits first. Turn 1: the city's Drain (Tide Fence, 20: half the damage)
            // heals it after Fire Jab's hit. Turn 2: its Drain Thief (Bloom Wall, 21) steals Spark Tide's Drain (20).
            BattleStage stage = Battle(new[] { 0, 20, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, null, true, 20, 0, 1, 21, 3, 4, 5, 6, 7, 8, 9, 10);
            HealthComponent city = Health(stage.Context.City);
            HealthComponent monster = Health(stage.Context.Monster);
            System.Action<BattleStage> choose = Plays(0, 20);

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, choose));
            int monsterHit = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage;
            BattleEffect drain = stage.Context.DefenseDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            EndOfTurn(stage, choose);
            Assert.True(monsterHit > 0);
            Assert.Equal(monster.MaxHealth - drain.CalculatedDamage, monster.CurrentHealth);
            Assert.Equal(city.MaxHealth - monsterHit + Mathf.RoundToInt(drain.CalculatedDamage * 0.5f), city.CurrentHealth);

            int cityHealth = city.CurrentHealth;
            int monsterHealth = monster.CurrentHealth;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, choose));
            Assert.Equal(21, Id(stage.Context.DefenseDeck.CurrentCard));
            DrainThiefBuff thief = stage.Context.City.GetComponent<BuffList>().Get<DrainThiefBuff>();
            BattleEffect stolen = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            int cityHit = stage.Context.DefenseDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage;
            EndOfTurn(stage, choose);
            Assert.True(stolen.DrainThief);
            Assert.Equal(0, stolen.CalculatedDamage);
            Assert.True(thief.StolenDamage > 0);
            // The stolen heal, up to full health.
            Assert.True(city.CurrentHealth > cityHealth);
            Assert.Equal(Mathf.Min(city.MaxHealth, cityHealth + Mathf.RoundToInt(thief.StolenDamage * 0.5f)), city.CurrentHealth);
            Assert.Equal(monsterHealth - cityHit, monster.CurrentHealth);
            Assert.Null(stage.Context.City.GetComponent<BuffList>().Get<DrainThiefBuff>());
        }

        [Fact]
        public void PoisonBlockerStopsPoisonAndProvokeLastsOneTurn()
        {
            // Turn 1: Wave Gem (25) blocks poison, so Ember Tower's (18) blue poison stays off the monster.
            // Turn 2: Rally Tower (22) provokes the monster for that turn.
            BattleStage stage = Battle(new[] { 25, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, null, false, 18, 0, 1, 22, 3, 4, 5, 6, 7, 8, 9, 10);
            HealthComponent monster = Health(stage.Context.Monster);
            BuffList buffs = stage.Context.Monster.GetComponent<BuffList>();
            System.Action<BattleStage> choose = Plays(25, 0);

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterStartInteraction, choose));
            int hit = stage.Context.DefenseDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage;
            Assert.True(hit > 0);
            Assert.Equal(monster.MaxHealth - hit, monster.CurrentHealth);
            Assert.Null(buffs.Get<PoisonBuff>());
            Assert.Equal(0, stage.Context.Monster.GetComponentInChildren<MonsterAttackLocator>().PoisonLocator.childCount);
            EndOfTurn(stage, choose);
            Assert.Null(buffs.Get<PoisonBlockerBuff>());
            Assert.Equal(monster.MaxHealth - hit, monster.CurrentHealth);

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterStartInteraction, choose));
            Assert.Equal(22, Id(stage.Context.DefenseDeck.CurrentCard));
            ProvokeBuff provoke = buffs.Get<ProvokeBuff>();
            Assert.Same(stage.Context.City.GetComponent<TargetableComponent>(), provoke.Context.User);
            EndOfTurn(stage, choose);
            Assert.Null(buffs.Get<ProvokeBuff>());
        }

        [Fact]
        public void ReverseElementsSwapsTheAdvantageWhileInHand()
        {
            // Mirror Wall (17, blue) reverses the chart while in the city's hand: Fire Jab (0, red) on blue
            // gets 1.5 instead of 0.5, and the blue card 0.5 instead of 1.5; played, it stops.
            BattleStage stage = Battle(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 }, null, false, 17, 0, 1, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            BuffList global = stage.Context.EffectFactory.GetComponent<BuffList>();
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, Plays(0)));
            Assert.NotNull(global.Get<ReverseElementsBuff>());
            Assert.Equal(1.5f, stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill.ElementalMultiplier);
            Assert.Equal(0.5f, stage.Context.DefenseDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill.ElementalMultiplier);
            EndOfTurn(stage, Plays(0));
            Assert.Null(global.Get<ReverseElementsBuff>());
            Assert.False(stage.Context.ElementManager.AreElementsReversed);
        }
    

        /// <summary>Plays up to the monster's choice of the next turn.</summary>
        private static void NextChoice(BattleStage stage, System.Action<BattleStage> choose)
        {
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterSelectAction, choose));
        }

        [Fact]
        public void ACardDealtLaterCatchesUpWithAnActiveHandSkill()
        {
            // Vine Ember (18, green, x1.5 to green cards) is active from turn 1. Fire Jab (0, red) is dealt
            // at turn 2 and stays at 10; Vine Jab (3, green) is dealt at turn 3 and gets 15.
            BattleStage stage = Battle(new[] { 18, 20, 1, 0, 3, 2, 4, 5, 6, 8, 9, 10 }, null, true, 0, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11, 12);
            GameAttackDeck deck = stage.Context.AttackDeck;
            System.Action<BattleStage> choose = Plays(20, 0);
            EndOfTurn(stage, choose);
            NextChoice(stage, choose);
            Assert.Equal(10, deck.Hand.Find(c => Id(c) == 0).GetComponent<EffectContainer>().PlaySkill.CalculatedDamage);

            EndOfTurn(stage, choose);
            NextChoice(stage, choose);
            GameObject jab = deck.Hand.Find(c => Id(c) == 3);
            Assert.Equal(15, jab.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage);
            Assert.Equal("15", jab.GetComponent<CardPopulator>().DamageText.text);
        }

        [Fact]
        public void CriticalHitMultipliesTheDamage()
        {
            // A base chance of 100 (times the sides' critical buffs) makes every hit critical: x the side's critical damage.
            BattleStage stage = Battle(new[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 },
                root => root.GetComponentInChildren<CriticalHitManager>(true).CriticalHitBaseChance = 100f, true, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            HealthComponent city = Health(stage.Context.City);
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, Plays(0)));
            BattleEffect hit = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            float raw = hit.RawCalculatedDamage;
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, Plays(0)));

            float critical = stage.Context.Monster.GetComponent<TargetableComponent>().CriticalHitMultiplier;
            Assert.True(critical > 1f);
            Assert.True(hit.CriticalHit);
            Assert.Equal(raw * critical, hit.RawCalculatedDamage, 3);
            Assert.Equal(city.MaxHealth - hit.CalculatedDamage, city.CurrentHealth);
        }

        [Fact]
        public void CombustGrowsEachTurnInHandThenExplodes()
        {
            // Spark Bomb (16: 10 damage, "2,1.5", up to 3 turns) stays in hand: x1 after the first tick, x1.5
            // after the next, then it explodes and leaves the hand at the turn's end (seed 2: a countdown of 3).
            BattleStage stage = Battle(new[] { 16, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, root => Random.seed = 2, true, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            GameAttackDeck deck = stage.Context.AttackDeck;
            System.Action<BattleStage> choose = Plays(0, 1, 2, 3);
            NextChoice(stage, choose);
            GameObject bomb = deck.Hand.Find(c => Id(c) == 16);
            CombustEffect combust = (CombustEffect)bomb.GetComponent<EffectContainer>().HandSkill;
            BattleEffect hit = bomb.GetComponent<EffectContainer>().PlaySkill;
            Assert.Equal(3, combust.InitialNumTurns);
            Assert.Equal(2, combust.Countdown);
            Assert.Equal(10, hit.CalculatedDamage);

            EndOfTurn(stage, choose);
            NextChoice(stage, choose);
            Assert.Equal(1, combust.Countdown);
            Assert.Equal(1.5f, combust.Multiplier);
            Assert.Equal(15, hit.CalculatedDamage);
            Assert.Equal("+5", bomb.GetComponent<CardEffectAnimations>().Attaboys.DamageText.text);

            EndOfTurn(stage, choose);
            NextChoice(stage, choose);
            Assert.True(combust.Combusted);
            Assert.Same(bomb, combust.CombustedCard);
            Assert.NotNull(bomb.transform.Find("CombustExplode(Clone)"));
            Assert.NotNull(bomb.transform.Find("CombustDead(Clone)"));
            EndOfTurn(stage, choose);
            Assert.DoesNotContain(bomb, deck.Hand);
            Assert.Contains(bomb, deck.Trash);
        }

        [Fact]
        public void ElementChangeRerollsTheElementFromTheSecondTurn()
        {
            // Spark Prism (28, yellow) keeps its element on its first turn in hand, then takes another each turn.
            BattleStage stage = Battle(new[] { 28, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, null, true, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            System.Action<BattleStage> choose = Plays(0, 1, 2);
            NextChoice(stage, choose);
            CardPopulator prism = stage.Context.AttackDeck.Hand.Find(c => Id(c) == 28).GetComponent<CardPopulator>();
            Assert.Equal(Data.Element.Yellow, prism.CardElement);
            Data.Element last = prism.CardElement;
            for (int turn = 2; turn <= 3; turn++)
            {
                EndOfTurn(stage, choose);
                NextChoice(stage, choose);
                Assert.NotEqual(last, prism.CardElement);
                Assert.NotEqual(Data.Element.None, prism.CardElement);
                Assert.Equal(prism.Card.Damage, prism.GetComponent<EffectContainer>().PlaySkill.CalculatedDamage);
                last = prism.CardElement;
            }
            // The effect's animation ended and was removed.
            Assert.Empty(stage.Context.AttackDeck.GetComponentsInChildren<ElementChangeEffectAnimEvents>());
        }

        [Fact]
        public void SwitcherooSwapsTheTwoCardsDamage()
        {
            // Fire Charge (27: Switcheroo) against the city's Vine Fence (3): each card takes the other's damage
            // through a SwitcherooBuff on its side, until the monster's hit lands.
            BattleStage stage = Battle(new[] { 27, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, null, true, 3, 0, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11);
            System.Action<BattleStage> choose = Plays(27);
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterActivatePlaySkills, choose));
            BattleEffect monsterCard = stage.Context.AttackDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            BattleEffect cityCard = stage.Context.DefenseDeck.CurrentCard.GetComponent<EffectContainer>().PlaySkill;
            int mine = monsterCard.CalculatedDamage;
            int theirs = cityCard.CalculatedDamage;
            float rawMine = monsterCard.RawCalculatedDamage;
            float rawTheirs = cityCard.RawCalculatedDamage;
            Assert.NotEqual(mine, theirs);
            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.StartBattle, choose));

            SwitcherooEffect swap = (SwitcherooEffect)monsterCard.Effect;
            Assert.Equal(mine, swap.ThisDamage);
            Assert.Equal(theirs, swap.OtherDamage);
            // The swapped damage, then the element comparison's factor (red on green x1.5, green on red x0.5).
            Assert.Equal(1.5f, monsterCard.ElementalMultiplier);
            Assert.Equal(theirs * 1.5f, monsterCard.RawCalculatedDamage, 3);
            Assert.Equal(mine * 0.5f, cityCard.RawCalculatedDamage, 3);
            BuffList monsterBuffs = stage.Context.Monster.GetComponent<BuffList>();
            BuffList cityBuffs = stage.Context.City.GetComponent<BuffList>();
            Assert.Equal(theirs / rawMine, monsterBuffs.Get<SwitcherooBuff>().Multiplier, 3);
            Assert.Equal(mine / rawTheirs, cityBuffs.Get<SwitcherooBuff>().Multiplier, 3);
            // Each card's count ran to the damage it takes.
            Assert.Equal(theirs.ToString("N0"), stage.Context.AttackDeck.CurrentCard.GetComponent<CardEffectAnimations>().SwitcherooLocator.DamageText.GetComponent<UnityEngine.UI.Text>().text);

            Assert.True(stage.Play(() => stage.Controller.CurrentState == BattleController.State.CityAttack, choose));
            Assert.Null(monsterBuffs.Get<SwitcherooBuff>());
            Assert.Null(cityBuffs.Get<SwitcherooBuff>());
        }

        /// <summary>
        /// The player chooses Spark Prism (28: ExperienceBoost); the boost manager's skill library (the level's effect
        /// library) has no "exp_boost" effect to show: the boost is counted and the turn goes on to the monster's attack.
        /// </summary>
        [Fact]
        public void ExperienceBoostWithoutAnEffectLetsTheTurnGoOn()
        {
            System.Action<GameObject> library = root => root.GetComponentInChildren<ExperienceBoostManager>(true).SkillLibrary = root.GetComponentInChildren<GameAttackDeck>(true).HandSkillLibrary;
            BattleStage stage = Battle(new[] { 28, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, library, true, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11);
            System.Action<BattleStage> choose = Plays(28, 0, 1);
            Assert.True(stage.Play(() => stage.Context.AttackDeck.CurrentCard != null, choose));
            Assert.Equal(28, Id(stage.Context.AttackDeck.CurrentCard));
            Assert.True(stage.Context.ExperienceBoostManager.MonsterBoostPercentage > 1f);

            bool attacked = stage.Play(() => stage.Controller.CurrentState == BattleController.State.MonsterAttack, choose, 600);
            Assert.True(attacked, "The turn stalled after the ExperienceBoost card was chosen (state " + stage.Controller.CurrentState + ").");
        }
    }
}
