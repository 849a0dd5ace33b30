/*
 * Tests the leaderboards popup, LeaderboardsCache and the leagues. BootWithBoard seeds the local
 * server's current board with users scoring 2000, 1900 and so on, adds the player's score, then
 * lets time pass. OpenScreen builds the popup with a top-three list and a list of rows around the
 * player, each populator using a hand-built entry template. Rows reads one label from every shown
 * row. The league checks map strength to a league index and translate league names. The remaining
 * tests cover a server that refuses the player's requests, the trimming of rows around a low rank,
 * and a failed read that keeps the cached rows.
 */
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
    /// Job 26: the leaderboards screen's ranks and scores from the server; the league by strength.
    /// </summary>
    [Collection("Engine")]
    public class Job26LeaderboardTests
    {
        /// <summary>Boots online; users seeded with the given scores (ranks 1..n by score) and the player's own score; the cache's 30 s pass.</summary>
        private static void BootWithBoard(int others, long playerScore)
        {
            Assert.True(Harness.Boot());
            string board = LocalServer.Current.CurrentLeaderboardName;
            // The player's own public state, serialised once and used for every seeded user.
            MCTPublicUserState state = new MCTPublicUserState();
            state.SetValuesFromProfile();
            for (int i = 0; i < others; i++)
            {
                long id = LocalServer.Current.AddUser("P" + (i + 1), state.ToString(), 10);
                // Scores fall by 100 from 2000: with 8 others they run from 2000 to 1300, so a
                // player score of 1550 lands between P5 at 1600 and P6 at 1500, at rank 6.
                LocalServer.Current.SetScore(board, id, 2000 - i * 100);
            }
            LocalServer.Current.SetScore(board, PlayerProfile.PCubed.PCubedID, playerScore);
            Harness.PassMinutes(1);
        }

        private static GameObject Label(GameObject parent, string name)
        {
            GameObject go = GameScenes.Child(parent, name);
            // Each label carries a Text plus Outline and Shadow.
            go.AddComponent<Text>();
            go.AddComponent<Outline>();
            go.AddComponent<Shadow>();
            return go;
        }

        private static GameObject EntryTemplate()
        {
            GameObject template = Engine.NewPrefab("LeaderboardEntry");
            template.AddComponent<Animator>();
            template.AddComponent<TopTierBadge>();
            template.AddComponent<UIBadgeTooltipTrigger>();
            UILeaderboardEntry entry = template.AddComponent<UILeaderboardEntry>();
            GameScenes.Set(entry, "m_name", Label(template, "Name"));
            GameScenes.Set(entry, "m_rank", Label(template, "Rank"));
            // The score field is given the Text itself, while name and rank get the label's
            // GameObject.
            GameScenes.Set(entry, "m_score", Label(template, "Score").GetComponent<Text>());
            foreach (string image in new[] { "m_backgroundImage", "m_borderImage" })
            {
                GameScenes.Set(entry, image, GameScenes.Add<Image>(template, image));
            }
            foreach (string node in new[] { "m_stripes01", "m_stripes02", "m_gleam", "m_particles" })
            {
                GameScenes.Set(entry, node, GameScenes.Child(template, node));
            }
            return template;
        }

        private static T List<T>(GameObject screen, LeaderboardsScreen owner) where T : GenericPopulator
        {
            // The list object is named after the populator type, so the two lists get separate
            // children.
            GameObject list = GameScenes.Child(screen, typeof(T).Name);
            T populator = list.AddComponent<T>();
            LeaderboardDisplaySettings settings = list.AddComponent<LeaderboardDisplaySettings>();
            // All three population settings are set, so none is left null.
            settings.Player = new LeaderboardDisplaySettings.PopulationData();
            settings.Regular = new LeaderboardDisplaySettings.PopulationData();
            settings.Top = new LeaderboardDisplaySettings.PopulationData();
            populator.DisplaySettings = settings;
            populator.LeaderBoardEntryAllTemplate = EntryTemplate();
            // Each list holds a reference back to the screen that owns it.
            GameScenes.Set(populator, "LeaderboardsScreen", owner);
            return populator;
        }

        /// <summary>The leaderboards popup as the scene holds it, opened: its spinner shows while the lists load.</summary>
        private static LeaderboardsScreen OpenScreen()
        {
            GameObject screen = GameScenes.Child(SceneParts.UI.Popups.gameObject, "Leaderboards", false);
            LeaderboardsScreen leaderboards = screen.AddComponent<LeaderboardsScreen>();
            leaderboards.LoadingSpinner = GameScenes.Child(screen, "Spinner", false);
            leaderboards.LoadingSpinner.AddComponent<Animator>();
            leaderboards.TopRankedPlayersPopulator = List<TopRankedPlayersPopulator>(screen, leaderboards);
            leaderboards.LeaderboardsPopulator = List<LeaderboardsPopulator>(screen, leaderboards);
            screen.SetActive(true);
            // The spinner is on as soon as the screen opens, before any list has loaded.
            Assert.True(leaderboards.LoadingSpinner.activeSelf);
            return leaderboards;
        }

        private static string[] Rows(Component list, string label)
        {
            // Returns the chosen label's text from every row in order; a row without that label
            // throws.
            return Enumerable.Range(0, list.transform.childCount).Select(i => list.transform.GetChild(i).Find(label).GetComponent<Text>().text).ToArray();
        }

        [Fact]
        public void LeaderboardsAndLeagues()
        {
            BootWithBoard(8, 1550);

            LeaderboardsScreen leaderboards = OpenScreen();
            Engine.RunFrames(10);

            Assert.False(leaderboards.LoadingSpinner.activeSelf);
            Assert.Equal(new[] { "P1", "P2", "P3" }, Rows(leaderboards.TopRankedPlayersPopulator, "Name"));
            // The top list holds only the first three ranks.
            Assert.Equal(new[] { "#1", "#2", "#3" }, Rows(leaderboards.TopRankedPlayersPopulator, "Rank"));
            string alias = CoreObjectManager.ServiceManager.GetService<MelriLor.PCubed.Services.UserService>().CurrentUser.Alias;
            // The other list holds ranks 4 to 7: P4 and P5 above the player at rank 6, and P6
            // below.
            Assert.Equal(new[] { "P4", "P5", alias, "P6" }, Rows(leaderboards.LeaderboardsPopulator, "Name"));
            // The score is formatted with group separators by the current culture, e.g. 1,550 in
            // en-US, and the row text only has to start with it.
            Assert.StartsWith(1550.ToString("N0"), Rows(leaderboards.LeaderboardsPopulator, "Score")[2]);
            Assert.Equal(6, LeaderboardsCache.Instance.LatestUserScore.Rank);

            // The league follows the player's strength (PlayerLevels: 100 at level 1, +20 a level; the served leagues from 0, 140, 200 up);
            // the last takes everything above its top.
            League league;
            // At level 1 the strength is 100, inside the first league.
            Assert.True(Leagues.GetLeague(PlayerProfile.Level.Health, out league));
            Assert.Equal(1, league.LeagueIndex);
            // 200000 is above every league's top and still gets the last league, 3.
            Assert.True(Leagues.GetLeague(200000, out league));
            Assert.Equal(3, league.LeagueIndex);
            // A negative strength finds no league, yet the out value still holds league 1.
            Assert.False(Leagues.GetLeague(-1, out league));
            Assert.Equal(1, league.LeagueIndex);
            // Twenty city levels are two milestones: player level 3, strength 140, the second league.
            while (PlayerProfile.City.Level < 20)
            {
                // Levels the city up one level at a time until it reaches 20.
                PlayerProfile.City.LevelUp(new LevelUpData(0, PlayerProfile.City.Level, PlayerProfile.City.Health));
            }
            // 140 is 100 plus two levels of 20.
            Assert.Equal(140, PlayerProfile.Level.Health);
            // Recomputing the league from the new strength returns league 2.
            Assert.Equal(2, PlayerProfile.PCubed.ResetCurrentLeague());
            // League names are translated (the served ones and the start's local ones).
            Data.StringTableData strings = Data.Database.Instance.GetData<Data.StringTableData>();
            Assert.Equal("Silver", strings.Translate(Leagues.GetLeagueName(PlayerProfile.PCubed.CurrentLeague)));
            // The locally configured leagues translate to Bronze and Silver.
            Assert.Equal(new[] { "Bronze", "Silver" }, GameScenes.LocalConfigGame().Leagues.Select(l => strings.Translate(l.Name)));
        }

        /// <summary>The player opens the leaderboards while the server refuses their requests: the screen's spinner stops.</summary>
        [Fact]
        public void ScreenStopsItsSpinnerWhenTheServerRefusesTheLeaderboards()
        {
            BootWithBoard(8, 1550);
            // The server now answers the player's requests with an error.
            LocalServer.Current.SetBanned(PlayerProfile.PCubed.PCubedID, true);

            LeaderboardsScreen leaderboards = OpenScreen();
            Engine.RunFrames(10);

            // Both lists report finished with the failure, so the screen's own spinner stops.
            Assert.False(leaderboards.LoadingSpinner.activeSelf);
        }

        private static int[] CachedRanks()
        {
            // Clearing first makes GetLeaderboards read the server again, so the returned ranks
            // come from a fresh read.
            LeaderboardsCache.Instance.ClearCache();
            LeaderboardsCache.Instance.GetLeaderboards();
            Engine.RunFrames(5);
            return LeaderboardsCache.Instance.LeaderboardEntries.Select(s => (int)s.Rank).ToArray();
        }

        [Fact]
        public void RowsBelowTopThreeAreTrimmedAroundAPlayerRankedLow()
        {
            BootWithBoard(12, 950);
            // With 12 others at 2000 down to 900, a score of 950 is rank 12 of 13, and the rows
            // kept below the top three are 10 to 13, starting two above the player.
            Assert.Equal(new[] { 10, 11, 12, 13 }, CachedRanks());
            Assert.Equal(12, LeaderboardsCache.Instance.LatestPlayerRank);

            LocalServer.Current.SetScore(LocalServer.Current.CurrentLeaderboardName, PlayerProfile.PCubed.PCubedID, 1650);
            // At 1650 the player is rank 5, between 1700 and 1600; two above would be rank 3,
            // which is already in the top three, so the rows start at 4 and run to 7.
            Assert.Equal(new[] { 4, 5, 6, 7 }, CachedRanks());
        }

        [Fact]
        public void FailedReadKeepsTheCachedRows()
        {
            BootWithBoard(8, 1550);
            int[] ranks = CachedRanks();
            // Banned after the first read, so the next read fails.
            LocalServer.Current.SetBanned(PlayerProfile.PCubed.PCubedID, true);
            bool failed = false;
            LeaderboardsCache.OnCacheFailure += () => failed = true;

            LeaderboardsCache.Instance.GetLeaderboards();
            Engine.RunFrames(5);

            Assert.True(failed);
            // The failure is reported, and the rows from the earlier read are left as they were.
            Assert.Equal(ranks, LeaderboardsCache.Instance.LeaderboardEntries.Select(s => (int)s.Rank).ToArray());
        }
    }
}
