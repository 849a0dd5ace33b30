using System.Collections.Generic;
using System.Linq;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 12: battle results and match submission (BattleUIFlowController, BattleResults, MatchResults).
    /// </summary>
    [Collection("Engine")]
    public class Job12BattleResultsTests
    {
        /// <summary>An opponent on the server (a copy of the player's city at level 1), chosen as the match as the matchmaking screen does.</summary>
        private static long ChooseOpponent(int cityHealth)
        {
            MCTPublicUserState city = new MCTPublicUserState();
            city.SetValuesFromProfile();
            city.CityLevel = 1;
            city.CityHealth = cityHealth;
            long opponent = LocalServer.Current.AddUser("RIVAL", city.ToString(), PlayerProfile.Level.Health);
            MatchingService service = CoreObjectManager.ServiceManager.GetService<MatchingService>();
            bool found = false;
            service.FindMatches(OnlineState.Instance.CurrentLeaderboardName, PlayerProfile.Level.Health, (e, rank, score) => found = true);
            Assert.True(Engine.RunUntil(() => found, 300));
            CurrentMatch.Instance.SetCurrentMatch(service.CurrentMatches.First(m => m.OpponentID == opponent));
            Assert.True(Engine.RunUntil(() => CurrentMatch.Instance.OpponentUserState != null, 300));
            return opponent;
        }

        /// <summary>The battle scene's results screen under its flow controller.</summary>
        internal static BattleResults AddResults(BattleStage stage)
        {
            GameObject flow = GameScenes.Child(stage.Root, "BattleUI");
            BattleUIFlowController controller = flow.AddComponent<BattleUIFlowController>();
            GameObject go = GameScenes.Child(flow, "Results");
            go.AddComponent<Animator>();
            BattleResults results = go.AddComponent<BattleResults>();
            controller.Results = go;
            results.LevelUpRondel = Job13MonsterLevelUpTests.Rondel(go);
            results.RondelAnimator = results.LevelUpRondel.RondelAnimator;
            results.ExperienceReward = SceneParts.Add<Text>(go, "Xp");
            results.PopulationNew = SceneParts.Add<Text>(go, "Population");
            results.GatchaNew = SceneParts.Add<Text>(go, "Tokens");
            results.PopulationGroup = GameScenes.Child(go, "PopulationGroup");
            results.WinContainer = GameScenes.Child(go, "Win");
            results.LoseContainer = GameScenes.Child(go, "Lose");
            results.Background = SceneParts.Add<Image>(go, "Background");
            return results;
        }

        private static bool Submitted()
        {
            return MatchResults.Instance.ResultsSuccess || MatchResults.Instance.ResultsFailed;
        }

        /// <summary>The attack button's way into the battle (it records the main menu as the way in), then the battle scene with its results screen, played to the end with perfect taps.</summary>
        private static BattleResults Fight()
        {
            SceneLoaderMemory.LoadBattleScreen();
            Engine.RunFrames(5);
            Random.seed = 9;
            BattleResults results = null;
            BattleStage stage = BattleStage.Build(s => results = AddResults(s));
            stage.Tap = i => i.CalculateAccuracy() >= 1f;
            Assert.True(stage.Play(Submitted, Job09BattleTests.FirstCard, 4000));
            return results;
        }

        [Fact]
        public void Job12_BattleResultsMatchSubmit()
        {
            Assert.True(Harness.Boot());
            long opponent = ChooseOpponent(PlayerProfile.City.Health);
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

            // The result is on the server: the points won are on the leaderboard and shown.
            long won = MatchResults.Instance.MatchResultDesc.UserPointsWon;
            Assert.True(won > 0);
            long me = CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.UserService>().CurrentUser.PCubedID;
            Dictionary<string, object> row = LocalServer.Current.ReadLeaderboard(OnlineState.Instance.CurrentLeaderboardName).First(r => (long)r["user_id"] == me);
            Assert.True((long)row["score"] >= won);
            results.RondelIn();
            results.OnRondelAnimFinished();
            Assert.Equal("+" + won.ToString("N0"), results.PopulationNew.text);
            Assert.True(results.PopulationGroup.activeSelf);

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
            long opponent = ChooseOpponent(5000);
            int tokens = PlayerProfile.Tokens.Current;

            Fight();

            Assert.False(MatchResults.Instance.WonLastMatch);
            Assert.True(MatchResults.Instance.ResultsSuccess);
            Assert.Equal(60 + 5 * TemporaryRewards.Instance.BattlePerfectInteractions, PlayerProfile.Monster.Exp);
            Assert.Equal(tokens + 20, PlayerProfile.Tokens.Current);
            Assert.True(MatchResults.Instance.MatchResultDesc.UserPointsWon <= 0);
            Engine.RunFrames(30);
            Dictionary<string, object> report = LocalServer.Current.GetMessages(opponent).Single();
            Assert.Equal(0L, System.Convert.ToInt64(report["OpponentWon"]));
            Assert.Equal(400L, System.Convert.ToInt64(report["ExperienceGain"]));
        }

        [Fact]
        public void SubmissionFailsWhenTheServerIsAway()
        {
            Assert.True(Harness.Boot());
            long opponent = ChooseOpponent(PlayerProfile.City.Health);
            int tokens = PlayerProfile.Tokens.Current;
            ConnectionConfig server = Object.FindObjectOfType<PCubedManager>().Config;
            server.ServerAvailable = false;

            BattleResults results = Fight();

            // The rewards are kept; the results screen shows no match points; nobody is told.
            Assert.True(MatchResults.Instance.ResultsFailed);
            Assert.Null(MatchResults.Instance.MatchResultDesc);
            Assert.True(PlayerProfile.Monster.Exp > 0);
            Assert.Equal(tokens + PlayerProfile.Monster.GatchaChance, PlayerProfile.Tokens.Current);
            results.BringInResults();
            Assert.False(results.PopulationGroup.activeSelf);
            server.ServerAvailable = true;
            Engine.RunFrames(30);
            Assert.Empty(LocalServer.Current.GetMessages(opponent));
        }
    }
}
