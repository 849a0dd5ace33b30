using System.Collections.Generic;
using Data;

/// <summary>
/// One prize band of a league's leaderboard, covering ranks MinRank to MaxRank inclusive, with the
/// pack awarded for it.
/// </summary>
public class RewardTier
{
    public int MinRank;
    public int MaxRank;
    public RewardInfo GameRewardPack { get; private set; }
    public bool IsLastTier;

    public RewardTier(int minRank, int maxRank, RewardInfo rewardPack)
    {
        MinRank = minRank;
        MaxRank = maxRank;
        GameRewardPack = rewardPack;
        IsLastTier = false;
    }

    /// <summary>
    /// The last tier is shown open-ended, as "#1,000" plus a translated suffix, because its MaxRank
    /// is not displayed; the others show as "#11 - #50".
    /// </summary>
    public string GetRanksString()
    {
        if (IsLastTier)
        {
            StringTableData stringTable = Database.Instance.GetData<StringTableData>();

            string finalTierDesc = stringTable.Translate("ID_LAST_REWARD_TIER_DESC");

            return string.Format("#{0} {1}", MinRank.ToString("N0"), finalTierDesc);
        }
        return string.Format("#{0} - #{1}", MinRank.ToString("N0"), MaxRank.ToString("N0"));
    }

    /// <summary>
    /// Get the best X attack/defense cards from the reward pack of this tier
    /// </summary>
    /// <returns>a list with at most X attack cards (ordered on quality decreasing)</returns>
    public List<GameReward> GetBestXCards(int maxNumCards)
    {
        List<GameReward> bestAttack    = new List<GameReward>();

        foreach (GameReward reward in GameRewardPack.GameRewards)
        {
            //reward data is changed to not include the type of the card, but instead which playercard group it belongs to
            if (!reward.IsCardRandom)
            {
                if (reward.Type == RewardType.AttackCard || reward.Type == RewardType.DefenseCard)
                {
                    bestAttack.Add(reward);
                }
            }
        }
        bestAttack.Sort();

        if (bestAttack.Count > maxNumCards)
        {
            bestAttack.RemoveRange(maxNumCards, bestAttack.Count - maxNumCards);
        }

        return bestAttack;
    }
}
