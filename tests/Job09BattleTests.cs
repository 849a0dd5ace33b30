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

        [Fact]
        public void Battle()
        {
            Assert.True(Harness.Boot());
            Random.seed = 9;
            BattleStage stage = BattleStage.Build();
            int wins = 0;
            int losses = 0;
            stage.Controller.OnGameOverWinEvent += () => wins++;
            stage.Controller.OnGameOverLoseEvent += () => losses++;
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();
            HealthComponent monster = stage.Context.Monster.GetComponent<HealthComponent>();

            // The scene entered without a match fights the default city of 2000; the monster (100)
            // moves second and is worn down turn by turn.
            Assert.True(stage.Play(() => losses > 0, FirstCard, 4000));

            Assert.Equal(BattleController.State.GameOverLose, stage.Controller.CurrentState);
            Assert.Equal(0, wins);
            Assert.Equal(0, monster.CurrentHealth);
            Assert.InRange(city.CurrentHealth, 1, 1999);
            Assert.Equal("0", monster.GetComponent<HealthAnimationComponent>().HealthText.text);
            Assert.True(TemporaryRewards.Instance.BattleTurnCount > 3);
            Assert.False(MatchResults.Instance.WonLastMatch);
            // No card is lost or doubled by the dealing, discarding and reshuffling.
            Assert.Equal(12, stage.Context.AttackDeck.Deck.Count + stage.Context.AttackDeck.Hand.Count + stage.Context.AttackDeck.Trash.Count);
        }

        [Fact]
        public void BattleWonAgainstOwnCityWithPerfectTaps()
        {
            Assert.True(Harness.Boot());
            Random.seed = 9;
            PlayerSettings.Instance.Config.FightOwnDefenseDeck = true;
            BattleStage stage = BattleStage.Build();
            stage.Tap = i => i.CalculateAccuracy() >= 1f;
            HealthComponent city = stage.Context.City.GetComponent<HealthComponent>();
            Assert.Equal(PlayerProfile.City.Health, city.MaxHealth);

            Assert.True(stage.Play(() => Over(stage) && MatchResults.Instance.WonLastMatch, FirstCard, 4000));

            Assert.Equal(BattleController.State.GameOverWin, stage.Controller.CurrentState);
            Assert.Equal(0, city.CurrentHealth);
            Assert.True(stage.Context.Monster.GetComponent<HealthComponent>().CurrentHealth > 0);
            // Nothing after the game over pulls the battle back into play.
            stage.Controller.SetCurrentState(BattleController.State.StartTurn);
            Assert.Equal(BattleController.State.GameOverWin, stage.Controller.CurrentState);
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

            BattleStage stage = BattleStage.Build();

            Assert.Equal(12, stage.Context.DefenseDeck.Deck.Count);
            Assert.Equal(3, PlayerProfile.DefenseCards.Deck.Count);
        }
    }
}
