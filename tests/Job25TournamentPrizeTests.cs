/*
 * Tests tournament reward tiers and prizes. RewardTierManager's tiers come from the server's
 * announcement, or from hand-made lists passed to SetRewardTiers, and map a rank to a tier number
 * in the player's league. For prizes, the local server scores the player first and ends the
 * tournament, and the next poll brings a leaderboard reward message. Applying that message shows
 * the hand-built TournamentPrizes panel, and OnClaimPrizes grants the prize once. One test copies
 * the shipped server files into the persistent data folder and edits the first tier so the prize
 * has two items, then boots from them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Inbox;
using MelriLor.PCubed;
using Profile;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Job 25: reward tiers and tournament expiry from the server's announcement; the prize claimed at the tournament's end.
    /// </summary>
    [Collection("Engine")]
    public class Job25TournamentPrizeTests
    {
        /// <summary>The TournamentPrizes panel under the UIRoot's Popups as the scene holds it (texts in rows, groups, art blank).</summary>
        private static TournamentPrizes PrizePanel()
        {
            // The panel is created inactive and activated once every field is filled, so its setup
            // runs against a complete set of parts.
            GameObject go = GameScenes.Child(SceneParts.UI.Popups.gameObject, "TournamentPrizes", false);
            TournamentPrizes prizes = go.AddComponent<TournamentPrizes>();
            foreach (string text in new[] { "m_textTrophyRank", "m_textDivider", "m_textTier", "m_cardCount", "m_chanceOfText" })
            {
                // These texts sit directly under the panel.
                GameScenes.Set(prizes, text, GameScenes.Add<Text>(go, text));
            }
            foreach (string text in new[] { "m_textPremiumCurrency", "m_textTokens", "m_textEnergy", "m_textCurrencyOnlyPC", "m_textCurrencyOnlyTokens", "m_textCurrencyOnlyEnergy" })
            {
                // Each currency text sits in its own row child named after the field with Row
                // appended, e.g. m_textTokensRow.
                GameScenes.Set(prizes, text, GameScenes.Add<Text>(GameScenes.Child(go, text + "Row"), text));
            }
            foreach (string image in new[] { "m_prizeTierImage", "m_tierRibbonLeft", "m_tierRibbonRight", "m_ribbonLeft", "m_ribbonRight", "m_border" })
            {
                GameScenes.Set(prizes, image, GameScenes.Add<Image>(go, image));
            }
            foreach (string node in new[] { "m_chanceOfDiamond", "m_chanceOfGold", "m_chanceOfSilver", "m_chanceOfBronze", "m_CardsLayoutGroup", "m_Card1", "m_Card2",
                "m_cardRewardLayoutGroup", "m_currencyOnlyRewardGroup", "m_gachaCardPack", "m_gachaMaskGroup" })
            {
                // Plain child objects fill the fields that hold groups, cards and chance markers.
                GameScenes.Set(prizes, node, GameScenes.Child(go, node));
            }
            go.SetActive(true);
            return prizes;
        }

        [Fact]
        public void TournamentPrizes()
        {
            Assert.True(Harness.Boot());
            long me = PlayerProfile.PCubed.PCubedID;
            RewardTierManager tiers = RewardTierManager.Instance;
            Assert.True(tiers.RewardTiersReady);
            // The player's league has three served tiers; rank 5 falls in tier 1 and rank 5000 in
            // tier 2.
            Assert.Equal(3, tiers.CurrentLeagueRewards.Count);
            Assert.Equal(1, tiers.GetRewardTierNumber(5));
            Assert.Equal(2, tiers.GetRewardTierNumber(5000));
            Assert.StartsWith("167:", TournamentTimer.Instance.GetTimeUntilTournamentEnd());

            // The player tops the board when the tournament ends; the prize message arrives with the next poll.
            string board = LocalServer.Current.CurrentLeaderboardName;
            LocalServer.Current.SetScore(board, me, 2000);
            // AddUser returns the new user's id; with 1500 against the player's 2000, the player
            // ranks first.
            LocalServer.Current.SetScore(board, LocalServer.Current.AddUser("SECOND", null, 0), 1500);
            LocalServer.Current.EndTournament();
            // Six minutes let the poll fetch the prize message sent when the tournament ended.
            Harness.PassMinutes(6);
            GameMessage prize = InboxManager.Instance.GameMessages.First(m => m.Type == GameMessageType.LeaderboardReward);
            // Ending the tournament moves the game onto a new leaderboard name.
            Assert.NotEqual(board, OnlineState.Instance.CurrentLeaderboardName);

            TournamentPrizes panel = PrizePanel();
            int tokens = PlayerProfile.Tokens.Current;
            int currency = PlayerProfile.Currency.Current;
            // Cards are counted across both the attack and the defense inventories, since the
            // prize's cards may go to either.
            int cards = PlayerProfile.AttackCards.Inventory.Cards.Count + PlayerProfile.DefenseCards.Inventory.Cards.Count;
            prize.ApplyEffect();
            Assert.True(SceneParts.Flow.IsTriggerSet("inbox_reward.enter"));
            // Applying the message enters the inbox reward state, and the panel shows the rank as
            // #1.
            Assert.Equal("#1", panel.transform.Find("m_textTrophyRank").GetComponent<Text>().text);

            panel.OnClaimPrizes();
            Engine.RunFrames(5);
            // In the served tiers, first place is worth 500 tokens, 20 premium currency and three
            // cards.
            Assert.Equal(tokens + 500, PlayerProfile.Tokens.Current);
            Assert.Equal(currency + 20, PlayerProfile.Currency.Current);
            Assert.Equal(cards + 3, PlayerProfile.AttackCards.Inventory.Cards.Count + PlayerProfile.DefenseCards.Inventory.Cards.Count);
            Assert.Equal(1, PlayerProfile.PCubed.TopTierCount);
            // Claiming a top-tier prize also counts it in the profile and adds a bragging message
            // to the inbox.
            Assert.NotNull(InboxManager.Instance.GameMessages.FirstOrDefault(m => m.Type == GameMessageType.TopTierBragging));
            Assert.True(prize.IsRead);

            // The prize cannot be claimed twice.
            panel.OnClaimPrizes();
            Engine.RunFrames(5);
            // The balance stays at the first claim's total.
            Assert.Equal(tokens + 500, PlayerProfile.Tokens.Current);
        }

        [Fact]
        public void AnnouncementWithOneLeagueIsReady()
        {
            Assert.True(Harness.Boot());
            RewardTierManager tiers = RewardTierManager.Instance;
            // One league with partition 1 and ranks 1 to 10, whose single reward holds one item;
            // its data string is a currency entry, where t:100 grants 100 tokens, as the two-item
            // test below shows.
            var one = new System.Collections.Generic.List<object>
            {
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "partition", 1L }, { "min_rank", 1L }, { "max_rank", 10L },
                    { "rewards", new System.Collections.Generic.List<object> { new System.Collections.Generic.Dictionary<string, object> { { "items", new System.Collections.Generic.List<object> { new System.Collections.Generic.Dictionary<string, object> { { "data", "{\"Currency\":\"t:100\"}" } } } } } } },
                },
            };

            tiers.SetRewardTiers(one);

            Assert.True(tiers.RewardTiersReady);
            // Rank 50 lies outside the only tier's range of 1 to 10, which gives tier number 0.
            Assert.Equal(0, tiers.GetRewardTierNumber(50));
        }

        /// <summary>
        /// The server's first-place prize is two items, one of tokens and one of premium currency; the player tops the board when
        /// the tournament ends and claims the prize, and both are granted.
        /// </summary>
        [Fact]
        public void PrizeOfTwoItemsGrantsBoth()
        {
            // Starts without booting, so the edited server files are in place before the boot
            // below.
            Harness.Fresh();
            // The server's files with league 1's first-place prize split into two items.
            string shipped = Path.Combine(AppContext.BaseDirectory, "PCubed", "Server");
            string server = Path.Combine(Application.persistentDataPath, "server-files");
            // Copies the shipped server file tree, keeping each file's path relative to the
            // shipped folder; File.Copy without the overwrite flag throws if a file is already
            // there.
            foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(server, Path.GetRelativePath(shipped, file))));
                File.Copy(file, Path.Combine(server, Path.GetRelativePath(shipped, file)));
            }
            // The settings are read from the shipped copy and written over the copied one, so only
            // the copy changes.
            JsonNode settings = JsonNode.Parse(File.ReadAllText(Path.Combine(shipped, "settings.json")));
            // League 1's first-place reward now has two items: t:100 for 100 tokens and p:5 for 5
            // premium currency.
            settings["RewardTiers"][0]["rewards"][0]["items"] = new JsonArray(new JsonObject { ["data"] = "{\"Currency\":\"t:100\"}" }, new JsonObject { ["data"] = "{\"Currency\":\"p:5\"}" });
            File.WriteAllText(Path.Combine(server, "settings.json"), settings.ToJsonString());
            // Points the local server at the edited copy before the game boots from it.
            GameScenes.Server.ServerFilesFolder = server;
            Assert.True(GameScenes.Boot(Program.MaxFrames));

            // Only the player has a score, so they rank first.
            LocalServer.Current.SetScore(LocalServer.Current.CurrentLeaderboardName, PlayerProfile.PCubed.PCubedID, 2000);
            LocalServer.Current.EndTournament();
            Harness.PassMinutes(6);
            TournamentPrizes panel = PrizePanel();
            int tokens = PlayerProfile.Tokens.Current;
            int currency = PlayerProfile.Currency.Current;
            InboxManager.Instance.GameMessages.First(m => m.Type == GameMessageType.LeaderboardReward).ApplyEffect();
            panel.OnClaimPrizes();
            Engine.RunFrames(5);

            // Both items of the split prize are granted, not only the first.
            Assert.Equal(tokens + 100, PlayerProfile.Tokens.Current);
            Assert.Equal(currency + 5, PlayerProfile.Currency.Current);
        }

        /// <summary>The server's announcement holds one tier without a "partition"; it is filed under league 1, so the league-1 player has it.</summary>
        [Fact]
        public void TierWithoutPartitionIsLeagueOne()
        {
            Assert.True(Harness.Boot());
            RewardTierManager tiers = RewardTierManager.Instance;
            // No partition key, unlike the one-league test above.
            var tier = new Dictionary<string, object>
            {
                { "min_rank", 1L }, { "max_rank", 10L },
                { "rewards", new List<object> { new Dictionary<string, object> { { "items", new List<object> { new Dictionary<string, object> { { "data", "{\"Currency\":\"t:100\"}" } } } } } } },
            };

            tiers.SetRewardTiers(new List<object> { tier });

            // The player is in league 1, where the tier without a partition is filed, so that
            // single tier with max rank 10 is the only tier of their league.
            Assert.Equal(1, PlayerProfile.PCubed.CurrentLeague);
            Assert.Single(tiers.CurrentLeagueRewards);
            Assert.Equal(10, tiers.CurrentLeagueRewards[0].MaxRank);
        }
    }
}
