using System.Collections.Generic;
using System.Linq;
using MelriLor.PCubed;
using Profile;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 12: battle results and match submission (BattleUIFlowController, BattleResults, MatchResults).
    /// </summary>
    [Collection("Engine")]
    public class Job12BattleResultsTests
    {
        private static bool Submitted()
        {
            return MatchResults.Instance.ResultsSuccess || MatchResults.Instance.ResultsFailed;
        }

        /// <summary>The picked match played to its submission with perfect taps; returns the results screen.</summary>
        private static BattleResults Fight()
        {
            Random.seed = 9;
            BattleStage stage = BattleStage.Enter();
            stage.Tap = Job09BattleTests.Perfect;
            Assert.True(stage.Play(Submitted, Job09BattleTests.FirstCard, 4000));
            return stage.Root.GetComponentInChildren<BattleResults>();
        }

        [Fact]
        public void Job12_BattleResultsMatchSubmit()
        {
            Assert.True(Harness.Boot());
            long opponent = BattleStage.PickOpponent(PlayerProfile.City.Health);
            int tokens = PlayerProfile.Tokens.Current;
            ProfileMonster monster = PlayerProfile.Monster;

            BattleResults results = Fight();

            // XP and tokens are in the profile; the results screen shows them.
            Assert.True(MatchResults.Instance.WonLastMatch);
            Assert.True(MatchResults.Instance.ResultsSuccess);
            int xp = 140 + 5 * TemporaryRewards.Instance.BattlePerfectInteractions;
            Assert.Equal(xp, monster.Exp);
            Assert.Equal(tokens + monster.GatchaChance, PlayerProfile.Tokens.Current);
            // A win pays more tokens than a loss (Monsters.tsv: 40 + 5 a stat level, against Token_ForLoss 20).
            Assert.True(monster.GatchaChance > (int)RemoteConfigManager.Instance.ConfigGame.Token_ForLoss);
            Assert.Equal("+" + xp.ToString("N0") + " XP", results.ExperienceReward.text);
            Assert.True(results.WinContainer.activeSelf);
            Assert.True(results.GetComponent<Animator>().IsTriggerSet("results.enter"));

            // The result is on the server: the points won are shown and on the leaderboard.
            Engine.RunFrames(3);
            Assert.True(results.PopulationGroup.activeSelf);
            long won = long.Parse(results.PopulationNew.text, System.Globalization.NumberStyles.Any);
            Assert.True(won > 0);
            long me = CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.UserService>().CurrentUser.PCubedID;
            Dictionary<string, object> row = LocalServer.Current.ReadLeaderboard(OnlineState.Instance.CurrentLeaderboardName).First(r => (long)r["user_id"] == me);
            Assert.True((long)row["score"] >= won);

            // The opponent got a battle report: the defender lost and earns the city XP of a loss.
            Engine.RunFrames(30);
            Dictionary<string, object> report = LocalServer.Current.GetMessages(opponent).Single();
            Assert.Equal(1L, System.Convert.ToInt64(report["OpponentWon"]));
            Assert.Equal(80L, System.Convert.ToInt64(report["ExperienceGain"]));
        }
    

        [Fact]
        public void LostBattleGivesLossRewardsAndTheDefenderHearsOfItsWin()
        {
            Assert.True(Harness.Boot());
            long opponent = BattleStage.PickOpponent(5000);
            int tokens = PlayerProfile.Tokens.Current;

            BattleResults results = Fight();

            Assert.False(MatchResults.Instance.WonLastMatch);
            Assert.True(MatchResults.Instance.ResultsSuccess);
            Assert.Equal(60 + 5 * TemporaryRewards.Instance.BattlePerfectInteractions, PlayerProfile.Monster.Exp);
            Assert.Equal(tokens + 20, PlayerProfile.Tokens.Current);
            Engine.RunFrames(3);
            Assert.True(long.Parse(results.PopulationNew.text, System.Globalization.NumberStyles.Any) <= 0);
            Engine.RunFrames(30);
            Dictionary<string, object> report = LocalServer.Current.GetMessages(opponent).Single();
            Assert.Equal(0L, System.Convert.ToInt64(report["OpponentWon"]));
            Assert.Equal(400L, System.Convert.ToInt64(report["ExperienceGain"]));
        }

        [Fact]
        public void SubmissionFailsWhenTheServerIsAway()
        {
            Assert.True(Harness.Boot());
            long opponent = BattleStage.PickOpponent(PlayerProfile.City.Health);
            int tokens = PlayerProfile.Tokens.Current;
            ConnectionConfig server = Object.FindObjectOfType<PCubedManager>().Config;
            server.ServerAvailable = false;

            BattleResults results = Fight();

            // The rewards are kept; the results screen shows no match points; nobody is told.
            Assert.True(MatchResults.Instance.ResultsFailed);
            Assert.Null(MatchResults.Instance.MatchResultDesc);
            Assert.True(PlayerProfile.Monster.Exp > 0);
            Assert.Equal(tokens + PlayerProfile.Monster.GatchaChance, PlayerProfile.Tokens.Current);
            Engine.RunFrames(3);
            Assert.False(results.PopulationGroup.activeSelf);
            Assert.StartsWith("The result could not be sent.", SceneParts.ErrorText(SceneParts.ErrorPopup()));
            server.ServerAvailable = true;
            Engine.RunFrames(30);
            Assert.Empty(LocalServer.Current.GetMessages(opponent));
        }

        /// <summary>The Battle level played on its own with no match: the battle is against the level's own city and its results show.</summary>
        [Fact]
        public void BattleWithoutAMatchShowsItsResults()
        {
            Assert.True(Harness.Boot());
            BattleStage stage = BattleStage.Enter(onItsOwn: true);
            stage.Tap = Job09BattleTests.Perfect;
            BattleResults results = stage.Root.GetComponentInChildren<BattleResults>();

            Assert.True(stage.Play(() => results.GetComponent<Animator>().IsTriggerSet("results.enter"), Job09BattleTests.FirstCard, 4000));

            Assert.True(PlayerProfile.Monster.Exp > 0);
            Assert.Equal("+" + PlayerProfile.Monster.Exp.ToString("N0") + " XP", results.ExperienceReward.text);
        }
    }
}
