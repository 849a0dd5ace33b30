/*
 * Builds the multiplayer hub's enter button and the matchmaking screen by hand, seeds the local
 * server with rival users, and runs the flow frame by frame. Pressing enter either spends 20
 * energy and sets the matchmaking trigger, or opens the energy store; it also clears new-card
 * flags. The test then activates the screen, the populator lists opponents from the server, and
 * attacking one fills CurrentMatch. The failure cases check that energy and the refresh cost come
 * back, and are refunded only once.
 */
using System.Collections.Generic;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 8: matchmaking: energy spent on entry, opponents listed from the server, a match chosen; refunds on failure.
    /// </summary>
    [Collection("Engine")]
    public class Job08MatchmakingTests
    {
        /// <summary>
        /// Set by BootWithScreens, which every test here calls first, so these always refer to the
        /// objects of the current boot.
        /// </summary>
        private EnterMatchmakingIfEnergy m_enter;
        private MatchMakingPopulator m_populator;

        /// <summary>Boots online and builds the multiplayer hub's enter button and the matchmaking screen (inactive) as the scene holds them.</summary>
        private void BootWithScreens()
        {
            Assert.True(Harness.Boot());
            GameObject scenes = SceneParts.UI.Scenes.gameObject;
            GameObject hub = GameScenes.Child(scenes, "MultiplayerHub");
            hub.AddComponent<ButtonTrigger>();
            hub.AddComponent<ClearNewCardsTrigger>();
            // Created inactive and only activated once its cost label and hub reference are set.
            GameObject button = GameScenes.Child(hub, "EnterMatchmaking", false);
            m_enter = button.AddComponent<EnterMatchmakingIfEnergy>();
            m_enter.EnergyCost = GameScenes.Add<Text>(button, "EnergyCost");
            m_enter.MultiplayerHub = hub;
            button.SetActive(true);

            // The row template is a prefab, and its private fields are set by name through
            // GameScenes.Set.
            GameObject template = Engine.NewPrefab("MatchmakingEntryTemplate");
            UIMatchMakingEntry entry = template.AddComponent<UIMatchMakingEntry>();
            GameScenes.Set(entry, "m_nameLabel", GameScenes.Add<Text>(template, "Name"));
            GameScenes.Set(entry, "m_rankLabel", GameScenes.Add<Text>(template, "Rank"));
            GameScenes.Set(entry, "m_popPrize", GameScenes.Add<Text>(template, "Prize"));
            GameScenes.Set(entry, "m_cityRarityImage", GameScenes.Add<Image>(template, "Rarity"));
            GameScenes.Set(entry, "m_cityRaritySprites", new Sprite[4]);

            // The populator is on the entry list (it clears its children); the spinner and refresh button sit beside it.
            GameObject screen = GameScenes.Child(scenes, "Matchmaking", false);
            GameObject list = GameScenes.Child(screen, "Entries");
            list.tag = "MatchmakingPopulator";
            list.AddComponent<ButtonTrigger>();
            m_populator = list.AddComponent<MatchMakingPopulator>();
            m_populator.MatchmakingEntryTemplate = template;
            m_populator.LoadingSpinner = GameScenes.Child(screen, "Spinner", false);
            m_populator.LoadingSpinner.AddComponent<Animator>();
            m_populator.RefreshButton = GameScenes.Child(screen, "Refresh", false);
            m_populator.RefreshCost = GameScenes.Add<Text>(screen, "RefreshCost");
        }

        /// <summary>
        /// Produces the current player's public state with only the city level changed, so each
        /// rival is a copy of the player; passing -1 makes a state the populator rejects.
        /// </summary>
        private static string PublicState(int cityLevel)
        {
            MCTPublicUserState state = new MCTPublicUserState();
            state.SetValuesFromProfile();
            state.CityLevel = cityLevel;
            return state.ToString();
        }

        private UIMatchMakingEntry Entry(int i)
        {
            // Entries are the populator's children in order. Index 0 is the first opponent listed,
            // and slots beyond the opponents found stay inactive.
            return m_populator.transform.GetChild(i).GetComponent<UIMatchMakingEntry>();
        }

        private static string Text(Component entry, string child)
        {
            return entry.transform.Find(child).GetComponent<Text>().text;
        }

        /// <summary>The enter button is pressed and the UI flow opens the matchmaking screen; frames run until the search ends.</summary>
        private void EnterMatchmaking()
        {
            // The flow only sets a trigger, so the test activates the screen's parent itself; 60
            // frames then give the search time to finish.
            m_enter.OnClick();
            Assert.True(SceneParts.Flow.IsTriggerSet("matchmaking.enter"));
            m_populator.transform.parent.gameObject.SetActive(true);
            Engine.RunFrames(60);
        }

        [Fact]
        public void Matchmaking()
        {
            BootWithScreens();
            // AddUser returns the rival's server ID, which the last check compares against the
            // chosen match. The 1500 score on the current leaderboard is what the Rank label shows
            // as #1.
            long rival = LocalServer.Current.AddUser("RIVAL", PublicState(7), PlayerProfile.Level.Health);
            LocalServer.Current.SetScore(LocalServer.Current.CurrentLeaderboardName, rival, 1500);
            int energy = PlayerProfile.Energy.Current;

            EnterMatchmaking();

            // Energy was read before the press, so the entry cost of 20 comes off it, e.g. 120
            // becomes 100.
            Assert.Equal(energy - 20, PlayerProfile.Energy.Current);
            UIMatchMakingEntry entry = Entry(0);
            Assert.True(entry.gameObject.activeSelf);
            Assert.Equal("RIVAL", Text(entry, "Name"));
            Assert.Equal("#1", Text(entry, "Rank"));
            // The rival was given city level 7, and its prize label reads 70.
            Assert.Equal("70", Text(entry, "Prize"));
            Assert.False(Entry(1).gameObject.activeSelf);
            Assert.True(m_populator.RefreshButton.activeSelf);

            // Attacking runs over frames; the exit trigger marks the opponent's state as fetched
            // into CurrentMatch.
            entry.AttackOpponent();
            Assert.True(Engine.RunUntil(() => SceneParts.Flow.IsTriggerSet("matchmaking.exit_screen"), 600));
            Assert.Equal(rival, CurrentMatch.Instance.ChosenMatch.OpponentID);
            Assert.Equal(7, CurrentMatch.Instance.OpponentUserState.CityLevel);
            Assert.False(CurrentMatch.Instance.ChosenMatch.IsExpired);
        }

        [Fact]
        public void EnteringMatchmakingClearsNewCardFlags()
        {
            BootWithScreens();
            DebugProfile debug = new GameObject("DebugOptions").AddComponent<DebugProfile>();
            debug.UnlockAttackCards();
            debug.UnlockDefenseCards();
            Assert.True(PlayerProfile.AttackCards.NewCards.HasNewCards && PlayerProfile.DefenseCards.NewCards.HasNewCards);

            m_enter.OnClick();

            Assert.False(PlayerProfile.AttackCards.NewCards.HasNewCards);
            Assert.False(PlayerProfile.DefenseCards.NewCards.HasNewCards);
        }

        [Fact]
        public void NotEnoughEnergyOpensEnergyStore()
        {
            BootWithScreens();
            // Spending Current - 19 leaves exactly 19, one below the 20 the entry costs; from 120
            // this spends 101.
            PlayerProfile.Energy.Spend(PlayerProfile.Energy.Current - 19);

            m_enter.OnClick();

            // Energy is still 19, so a press without enough energy spends nothing.
            Assert.Equal(19, PlayerProfile.Energy.Current);
            Assert.True(SceneParts.Flow.IsTriggerSet("energystore.enter"));
            Assert.False(SceneParts.Flow.IsTriggerSet("matchmaking.enter"));
        }

        [Fact]
        public void EnergyRefundedWhenNoOpponentIsFound()
        {
            BootWithScreens();
            int energy = PlayerProfile.Energy.Current;

            // No rival was added, so the search finds nobody.
            EnterMatchmaking();

            // The energy taken on entry was returned, leaving it equal to the value read before
            // the press.
            Assert.Equal(energy, PlayerProfile.Energy.Current);
            Assert.True(SceneParts.Flow.IsTriggerSet("pcubed_error"));
        }

        [Fact]
        public void InvalidOpponentsRetriedThenRefundedOnce()
        {
            BootWithScreens();
            // City level -1 gives a public state the populator treats as invalid, and this is the
            // only user added.
            LocalServer.Current.AddUser("BROKEN", PublicState(-1), PlayerProfile.Level.Health);
            int energy = PlayerProfile.Energy.Current;

            EnterMatchmaking();

            Assert.False(Entry(0).gameObject.activeSelf);
            // Equal to the starting value, not 20 above it, so despite the retries the entry cost
            // was refunded exactly once.
            Assert.Equal(energy, PlayerProfile.Energy.Current);
            Assert.True(SceneParts.Flow.IsTriggerSet("pcubed_error"));
        }

        [Fact]
        public void PaidRefreshRefundedWhenItFails()
        {
            BootWithScreens();
            long rival = LocalServer.Current.AddUser("RIVAL", PublicState(3), PlayerProfile.Level.Health);
            EnterMatchmaking();
            // Read after entry, so the 20 energy has already been taken.
            int energy = PlayerProfile.Energy.Current;
            int currency = PlayerProfile.Currency.Current;

            // Banning the only rival makes the refresh search fail.
            LocalServer.Current.SetBanned(rival, true);
            m_populator.RefreshMatchOpponents();
            // The refresh cost of 5 currency is taken at once, before any frame runs.
            Assert.Equal(currency - 5, PlayerProfile.Currency.Current);
            Engine.RunFrames(10);

            Assert.Equal(currency, PlayerProfile.Currency.Current);
            // Currency is back to the value before the refresh, and energy is 20 above its value
            // after entry, so the failed refresh also returned the entry cost.
            Assert.Equal(energy + 20, PlayerProfile.Energy.Current);
        }

        /// <summary>
        /// A rival's public state was written under version_1_0_2 (first field 3: the whole attack deck, then premium
        /// currency, purchases and top-tier count) while the server's config says version_1_0_1; the player attacks it and
        /// the chosen opponent's state is read by the version it carries.
        /// </summary>
        [Fact]
        public void OpponentStateInOtherVersionDecodesByItsOwnVersion()
        {
            BootWithScreens();
            // Pins the server's config version at version_1_0_1, so it differs from the version
            // named in the rival's first field.
            Assert.Equal((int)MCTPublicUserState.UserStateVersion.version_1_0_1, MCTPublicUserState.CurrentVersion);
            // The values asserted below are only the ones this string yields when read by the
            // layout its own first field names.
            LocalServer.Current.AddUser("RIVAL", "3|7|64|1|1|1|1|1|1|aa,ab,ba|aa,ab|2A|5|0", PlayerProfile.Level.Health);

            EnterMatchmaking();
            Entry(0).AttackOpponent();
            Assert.True(Engine.RunUntil(() => SceneParts.Flow.IsTriggerSet("matchmaking.exit_screen"), 600));

            MCTPublicUserState opponent = CurrentMatch.Instance.OpponentUserState;
            Assert.Equal(new List<int> { 0, 1, 52 }, opponent.AttackCardIDs);
            Assert.Equal(42, opponent.PremiumCurrency);
            Assert.Equal(5, opponent.TotalPurchases);
        }
    }
}
