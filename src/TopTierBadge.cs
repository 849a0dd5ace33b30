/*
 * For a positive top-tier count, activates the badge node and hands the count to its child badge
 * populator; otherwise nothing changes.
 */
using UnityEngine;

public class TopTierBadge : MonoBehaviour
{
	public GameObject TopTierBadgeNode;

	public void SetupBadge(int topTierCount)
	{
		if (topTierCount > 0 && TopTierBadgeNode != null)
		{
			TopTierBadgeNode.SetActive(true);
			LeaderboardBadgePopulator badge = TopTierBadgeNode.GetComponentInChildren<LeaderboardBadgePopulator>();
			if (badge != null)
			{
				badge.Populate(topTierCount);
			}
		}
	}
}
