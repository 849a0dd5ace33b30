/*
 * Keeps the leaderboard reward tiers of every league, built by SetRewardTiers from server tier
 * dictionaries, and answers rank questions for the player's current league. AllLeagueRewards maps
 * a league number to its tiers in received order, with the last one flagged IsLastTier.
 * CurrentLeagueRewards re-reads the profile's league on each access, and GetRewardTierNumber,
 * which the tier, top-tier and ranks-until-next-tier queries build on, scans those tiers by
 * inclusive rank range. RewardTiersReady becomes true only once a parse yields at least one
 * league.
 */
using System;
using System.Collections.Generic;
using Data;
using MelriLor.Core;
using MelriLor.PCubed;
using Profile;

// Reward Tier Manager. Deals with defining how the reward tiers and packs work with the leaderboard.
public class RewardTierManager : PersistentObjectComponent<RewardTierManager>
{
    private const string DataRewardsAttackCards = "AttackCards";
    private const string DataRewardsDefenseCards = "DefenseCards";
    private const string DataRewardsEnergy = "Energy";
    private const string DataRewardsTokens = "Tokens";
    private const string DataRewardsPremiumCurrency = "PremiumCurrency";
    /// <summary>
    /// Tier data is walked as a rewards list, then an items list, then a "data" string holding
    /// reward JSON; min_rank, max_rank and partition sit on the tier itself.
    /// </summary>
    private const string DataRewards = "rewards";
    private const string DataItems = "items";
    private const string DataData = "data";
    private const string DataMinRank = "min_rank";
    private const string DataMaxRank = "max_rank";
    private const string League = "partition";

    /// <summary>
    /// Below 10 in the top tier, or fewer than 10 ranks from the next tier, the text switches to a
    /// different string.
    /// </summary>
    private const int NextTierTextTopRange  = 10;
    private const int NextTierTextNextRange = 10;

    public bool RewardTiersReady { get; private set; }

    public List<RewardTier> CurrentLeagueRewards
    {
        get
        {
            int currentLeague = PlayerProfile.PCubed.CurrentLeague;
            if (AllLeagueRewards.ContainsKey(currentLeague))
            {
                return AllLeagueRewards[currentLeague];
            }
            // A league with no tiers gives a fresh empty list, so callers see Count 0 rather than
            // a missing key.
            return new List<RewardTier>();
        }
    }
    public Dictionary<int, List<RewardTier>> AllLeagueRewards { get; private set; }

    private void Awake()
    {
        AllLeagueRewards = new Dictionary<int, List<RewardTier>>();
        RewardTiersReady = false;
    }

    public bool IsPlayerInTopTier()
    {
        //if we're not in the leaderboards, we can't be in top tier (no need to check player profile)
        if (!OnlineState.Instance.IsRegisteredInCurrentLeaderboard())
        {
            return false;
        }

        long playerRank = LeaderboardsCache.Instance.LatestUserScore.Rank;

        return (GetRewardTierNumber((int) playerRank) == 0);
    }

    public RewardTier GetRewardTier(long rank)
    {      
        int rewardTierNumber = GetRewardTierNumber(rank);
        return rewardTierNumber >= 0 ? CurrentLeagueRewards[rewardTierNumber] : null;
    }

    public int GetRewardTierNumber(long rank)
    {
        // The first inclusive MinRank..MaxRank range holding the rank wins; a rank outside every
        // range maps to the last tier. Example: tiers 1–10, 11–100, 101–1000 give rank 50 → 1 and
        // rank 5000 → 2; an empty list gives -1, which GetRewardTier turns into null.
        for (int i = 0; i < CurrentLeagueRewards.Count; i++)
        {
            if (rank >= CurrentLeagueRewards[i].MinRank && rank <= CurrentLeagueRewards[i].MaxRank)
            {
                return i;
            }
        }

        return CurrentLeagueRewards.Count - 1;
    }

    //gets reward info given a league and tier index
    public RewardInfo GetRewardInfo(int league, int tierIndex)
    {
        // Indexes directly, so a league that was not loaded or a bad index throws instead of
        // returning null.
        List<RewardTier> rewardTiers = AllLeagueRewards[league];
        RewardTier rewardTier = rewardTiers[tierIndex];
        return rewardTier.GameRewardPack;
    }

    //Returns the text about how many ranks till the next reward tier for that rank
    public string GetRanksUntilNextTierText(long rank)
    {
        StringTableData stringTable = Database.Instance.GetData<StringTableData>();

        int tierNumber = GetRewardTierNumber(rank);

        if (tierNumber == 0)
        {
            // Example in the top tier: ranks 1 and 2 have fixed texts, rank 5 passes 4, and rank
            // 12 passes 11 to the wider text.
            if (rank == 1)
            {
                return stringTable.Translate("ID_UNTIL_NEXT_PRIZE_TIER_1");
            }
            if (rank == 2)
            {
                return stringTable.Translate("ID_UNTIL_NEXT_PRIZE_TIER_2");
            }
            if (rank < NextTierTextTopRange)
            {
                return stringTable.TranslateWithParameter("ID_UNTIL_NEXT_PRIZE_TIER_3", (rank - 1));
            }
            return stringTable.TranslateWithParameter("ID_UNTIL_NEXT_PRIZE_TIER_4", (rank - 1));
        }

        int untilNextTier = GetRanksTillNextTier(rank);

        if (untilNextTier == 1)
        {
            return stringTable.Translate("ID_UNTIL_NEXT_PRIZE_TIER_5");
        }
        if (untilNextTier < NextTierTextNextRange)
        {
            return stringTable.TranslateWithParameter("ID_UNTIL_NEXT_PRIZE_TIER_6", untilNextTier);
        }
        return stringTable.TranslateWithParameter("ID_UNTIL_NEXT_PRIZE_TIER_7", untilNextTier);
    }

    public int GetRanksTillNextTier(long rank)
    {
        int tierNumber = GetRewardTierNumber(rank);

        if (tierNumber == 0)
        {
            return 0;
        }

        // Distance is measured to the previous tier's MaxRank. Example: tiers 1–10 and 11–100;
        // rank 25 gives 25 − 10 = 15 (TIER_7 text), rank 11 gives 1 (TIER_5 text).
        return (int) rank - CurrentLeagueRewards[tierNumber - 1].MaxRank;
    }

    public void SetRewardTiers(List<object> rewardTiers)
    {
        // Clearing first means a call that returns early at the missing-JSON check leaves only the
        // tiers parsed so far, skips the last-tier flags and keeps RewardTiersReady at its
        // previous value.
        AllLeagueRewards.Clear();

        //find a non-empty reward tier list
        string rewardsJson = null;

        // rewardsJson lives outside the loop, so a tier with no rewards or items keeps the JSON
        // found for an earlier tier and is parsed with it.
        if (rewardTiers != null)
        {
            foreach (IDictionary<string, object> tier in rewardTiers)
            {
                IList<object> rewards;
                if (Helpers.TryGetTypedValue(tier, DataRewards, out rewards))
                {
                    foreach (IDictionary<string, object> rewardData in rewards)
                    {
                        IList<object> items;
                        if (Helpers.TryGetTypedValue(rewardData, DataItems, out items))
                        {
                            foreach (IDictionary<string, object> itemData in items)
                            {
                                Helpers.TryGetTypedValue(itemData, DataData, out rewardsJson);
                            }
                        }
                    }
                }

                if (rewardsJson == null)
                {
                    UnityEngine.Debug.LogError("Reward tiers are invalid please check the schedular.");
                    return;
                }

                int league;
                // If "partition" is absent, the league is 1.
                Helpers.TryGetTypedValue(tier, League, 1, out league);
                // When ParseRewardData returns null the tier is skipped without an error.
                RewardInfo tierRewards = RewardHandler.Instance.ParseRewardData(JSON.Deserialise(rewardsJson) as IDictionary<string, object>);
                if (tierRewards != null)
                {
                    tierRewards.Tier = Convert.ToInt32(tier[DataMinRank]);
                    tierRewards.Rank = Convert.ToInt64(tier[DataMaxRank]);
                    tierRewards.League = league;

                    // The (int)(long) casts unbox, so they succeed only when the deserialiser
                    // stored the ranks as long values.
                    RewardTier addTier = new RewardTier((int) (long) tier[DataMinRank], (int) (long)tier[DataMaxRank], tierRewards);

                    if (!AllLeagueRewards.ContainsKey(league))
                    {
                        AllLeagueRewards[league] = new List<RewardTier>();
                    }

                    AllLeagueRewards[league].Add(addTier);
                }
            }
        }

        //set the Is last tier flag
        foreach (KeyValuePair<int, List<RewardTier>> keyValuePair in AllLeagueRewards)
        {
            // Every list here received at least one Add, so the last index exists; the final tier
            // in received order becomes the one whose GetRanksString shows only its MinRank.
            keyValuePair.Value[keyValuePair.Value.Count - 1].IsLastTier = true;
        }

        // Readiness needs at least one league; no leagues is logged as invalid.
        if (AllLeagueRewards.Count > 0)
        {
            RewardTiersReady = true;
        }
        else
        {
            RewardTiersReady = false;
            UnityEngine.Debug.LogError("Reward tiers are invalid please check the schedular.");
        }
    }
}
