/*
 * Fills the player's rank, score, prize tier number and tier rank range from the leaderboards
 * cache, with each field optional. On enable it paints at once from a valid cache, or else hides
 * all fields and waits for the cache's ready event. Disabling drops that subscription.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankPopulator : MonoBehaviour
{
	public GameObject PrizeTierNumber;
	public GameObject RankText;
	public GameObject RankMinMax;
	public GameObject PopText;

	private void OnEnable()
	{
		// Shown only from a valid cache; otherwise every field is hidden until the cache is ready.
		if (PersistentObjectComponent<LeaderboardsCache>.Instance.IsCacheValid())
		{
			PopulateEntries();
		}
		else
		{
			HideAll();
			// Removing before adding keeps a single subscription if OnEnable runs again before the
			// cache is ready.
			LeaderboardsCache.OnCacheReady -= PopulateEntries;
			LeaderboardsCache.OnCacheReady += PopulateEntries;
		}
	}

	private void OnDisable()
	{
		LeaderboardsCache.OnCacheReady -= PopulateEntries;
	}

	private void CacheFailure()
	{
		HideAll();
	}

	private void PopulateEntries()
	{
		// Unsubscribes so that later cache refreshes do not repaint until the next enable.
		LeaderboardsCache.OnCacheReady -= PopulateEntries;

		// Players not registered in the current leaderboard see every field hidden.
		if (PersistentObjectComponent<OnlineState>.Instance.IsRegisteredInCurrentLeaderboard())
		{
			StringTableData stringTable = Database.Instance.GetData<StringTableData>();

			long rank = PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Rank;

			if (RankText != null)
			{
				RankText.SetActive(true);
				// N0 adds group separators, e.g. rank 12345 shows as #12,345 under an English
				// culture.
				RankText.GetComponent<Text>().text = "#" + rank.ToString("N0");
			}

			if (PopText != null)
			{
				PopText.SetActive(true);
				string scoreString = PersistentObjectComponent<LeaderboardsCache>.Instance.LatestUserScore.Score.ToString("N0");
				scoreString = scoreString + stringTable.Translate("ID_POP_SMALL");
				PopText.GetComponent<Text>().text = scoreString;
			}

			if (PrizeTierNumber != null)
			{
				PrizeTierNumber.SetActive(true);
				// The tier is shown one based, so tier 0 displays as 1; the long rank is narrowed
				// to int for the lookup.
				int tier = PersistentObjectComponent<RewardTierManager>.Instance.GetRewardTierNumber((int)rank) + 1;
				PrizeTierNumber.GetComponent<Text>().text = tier.ToString("N0");
			}

			if (RankMinMax != null)
			{
				RankMinMax.SetActive(true);
				RewardTier tier = PersistentObjectComponent<RewardTierManager>.Instance.GetRewardTier((int)rank);
				RankMinMax.GetComponent<Text>().text = tier.GetRanksString();
			}
		}
		else
		{
			HideAll();
		}
	}

	private void HideAll()
	{
		if (PrizeTierNumber != null)
		{
			PrizeTierNumber.SetActive(false);
		}

		if (RankText != null)
		{
			RankText.SetActive(false);
		}

		if (PopText != null)
		{
			PopText.SetActive(false);
		}

		if (RankMinMax != null)
		{
			RankMinMax.SetActive(false);
		}
	}
}
