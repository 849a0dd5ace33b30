using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 9: the battle turn loop (BattleController with GameMonster, GameCity, the decks, TurnController, GameContext).
    /// </summary>
    [Collection("Engine")]
    public class Job09BattleTests
    {
        /// <summary>The player's card choice: the first card of the hand.</summary>
        internal static void FirstCard(BattleStage s)
        {
            s.Context.AttackDeck.ChooseCard(s.Context.AttackDeck.Hand[0]);
        }

        internal static bool Over(BattleStage s)
        {
            return s.Controller.CurrentState == BattleController.State.GameOverWin || s.Controller.CurrentState == BattleController.State.GameOverLose;
        }

        /// <summary>The player's taps: each mini-game at its perfect moment (the tapping game tapped every frame).</summary>
        internal static bool Perfect(InteractionComponent i)
        {
            return i is Tapping || i.CalculateAccuracy() >= 1f;
        }

        /// <summary>Plays the picked match to its end and leaves the results with their done button; returns whether it was won.</summary>
        private static bool PlayToMainMenu(BattleStage stage)
        {
            Assert.True(stage.Play(() => Over(stage), FirstCard, 4000));
            bool won = stage.Controller.CurrentState == BattleController.State.GameOverWin;
            BattleResults results = stage.Root.GetComponentInChildren<BattleResults>();
            Assert.True(stage.Play(() => results.GetComponent<Animator>().IsTriggerSet("nextbuttonin"), FirstCard));
            Assert.Equal(won, results.WinContainer.activeSelf);
            // The loser's health is spent.
            Assert.Equal(0, (won ? (Component)stage.Context.City : stage.Context.Monster).GetComponent<HealthComponent>().CurrentHealth);
            // No card is lost or doubled by the dealing, discarding and reshuffling.
            GameAttackDeck deck = stage.Context.AttackDeck;
            Assert.Equal(12, deck.Deck.Count + deck.Hand.Count + deck.Trash.Count);
            results.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "MainMenu", 300));
            Engine.RunFrame();
            Assert.Null(GameObject.Find("Battle"));
            return won;
        }

        [Fact]
        public void Battle()
        {
            Assert.True(Harness.Boot());
            int tokens = PlayerProfile.Tokens.Current;
            // Every effect library is tagged, so the loading screen waits for its effects.
            int untagged = 0;
            Engine.LogMessage += (type, text) => untagged += text.Contains("needs an \"EffectLibrary\" tag") ? 1 : 0;

            // Against a copy of its own city, the monster tapping perfectly wins.
            BattleStage.PickOpponent(PlayerProfile.City.Health);
            Random.seed = 9;
            BattleStage stage = BattleStage.Enter();
            stage.Tap = Perfect;
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();
            Assert.Equal(PlayerProfile.City.Health, city.MaxHealth);
            Assert.True(PlayToMainMenu(stage));
            Assert.True(MatchResults.Instance.WonLastMatch);
            Assert.True(PlayerProfile.Tokens.Current > tokens);
            Assert.Equal(0, untagged);

            // Against a city of 5000 the monster never tapping is worn down turn by turn.
            int xp = PlayerProfile.Monster.Exp;
            BattleStage.PickOpponent(5000);
            stage = BattleStage.Enter();
            stage.Tap = i => false;
            Assert.False(PlayToMainMenu(stage));
            Assert.True(TemporaryRewards.Instance.BattleTurnCount > 3);
            Assert.False(MatchResults.Instance.WonLastMatch);
            Assert.True(PlayerProfile.Monster.Exp > xp);
        }

        [Fact]
        public void ShortOwnDefenseDeckIsPaddedForTheBattleOnly()
        {
            Assert.True(Harness.Boot());
            ProfileCardList deck = PlayerProfile.DefenseCards.Deck;
            while (deck.Count > 3)
            {
                deck.RemoveCardAt(deck.Count - 1);
            }

            BattleStage stage = BattleStage.Enter();

            Assert.Equal(12, stage.Context.DefenseDeck.Deck.Count);
            Assert.Equal(3, PlayerProfile.DefenseCards.Deck.Count);
        }

        /// <summary>A keyed sequence asked for twice before the next frame is one sequence: the second call gets the one waiting to start.</summary>
        [Fact]
        public void SequenceAskedForTwiceInOneFrameIsOne()
        {
            Assert.True(Harness.Boot());
            AnimationSequenceManager manager = BattleStage.Enter().Context.AnimationSequenceManager;

            AnimationSequence first = manager.CreateSequence("Reveal");

            Assert.Same(first, manager.CreateSequence("Reveal"));
        }
    }
}
