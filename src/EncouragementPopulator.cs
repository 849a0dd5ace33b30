/*
 * Fills the leaderboard encouragement panel when it is enabled, using the player's cached rank. It
 * shows either the top-tier group or the not-top-tier group and fills whichever optional texts are
 * assigned. If the player is not registered in the current leaderboard, nothing is changed.
 */
using UnityEngine;
using UnityEngine.UI;

using Data;
using MelriLor.PCubed.Services;
using MelriLor.PCubed;

public class EncouragementPopulator : MonoBehaviour {

    public GameObject TopTierGroup;
    public GameObject NotTopTierGroup;
    public Text RankMinMax;
    public Text EncourageNextTierText;
    public Text EncourageTopTierText;
    public Text NextPrizeTierNumber;

	void OnEnable () {
	    if(OnlineState.Instance.IsRegisteredInCurrentLeaderboard())
	    {
	        // Relies on LeaderboardsCache already holding the user's latest score.
	        long rank = LeaderboardsCache.Instance.LatestUserScore.Rank;

	        if(RewardTierManager.Instance.IsPlayerInTopTier())
	        {
	            // player is in top tier
	            TopTierGroup.SetActive(true);
	            NotTopTierGroup.SetActive(false);

	            if (EncourageTopTierText != null )
	            {
	                EncourageTopTierText.text = RewardTierManager.Instance.GetRanksUntilNextTierText(rank);
	            }
	        }
	        else
	        {
	            TopTierGroup.SetActive(false);
	            NotTopTierGroup.SetActive(true);

	            int tierNumber =  RewardTierManager.Instance.GetRewardTierNumber(rank) ;

	            if (EncourageNextTierText != null )
	            {
	                EncourageNextTierText.text = RewardTierManager.Instance.GetRanksUntilNextTierText(rank);
	            }

	            if(NextPrizeTierNumber != null)
	            {
	                // "N0" adds group separators and no decimals, e.g. 1234 becomes "1,234" under
	                // an English culture.
	                NextPrizeTierNumber.GetComponent<Text>().text = tierNumber.ToString("N0");
	            }

	            if(RankMinMax != null)
	            {
	                // Minus one because our rewardtier refers to rank but our tier[] array is [0 based index]
	                if(tierNumber > 0)
	                {
	                    // Converts the tier number to an array index, e.g. tier 3 reads element 2.
	                    // A tier of 0 is left at 0, so tiers 0 and 1 both read element 0.
	                    tierNumber--;
	                }

	                RewardTier tier = RewardTierManager.Instance.CurrentLeagueRewards[tierNumber];
	                RankMinMax.text = tier.GetRanksString();
	            }
	        }
	    }
	}
}
