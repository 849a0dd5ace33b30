/*
 * Spawns a top-tier badge prefab under this object each time it is enabled, using the player's own
 * count or the current match opponent's. OnEnable destroys the existing children, then Spawn reads
 * the count and Populate instantiates the last badge whose required count that count reaches.
 */
using UnityEngine;

public class TopTierBadgeSpawn : MonoBehaviour
{
	public enum ShowType
	{
		Player,
		Opponent
	}

	[SerializeField] private TopTierBadgeData m_badgeData;
	[SerializeField] private ShowType m_showType = ShowType.Opponent;

	private void OnEnable()
	{
		Clear();
		Spawn();
	}

	private void Spawn()
	{
		// Without opponent state, no badge is spawned.
		if (m_showType == ShowType.Opponent && PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState == null)
		{
			return;
		}

		int topTierCount = m_showType == ShowType.Opponent ?
						   PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.TopTierCount :
						   Profile.PlayerProfile.PCubed.TopTierCount;

		Populate(topTierCount);
	}

	public void Populate(int tierCount)
	{
		if (tierCount < 0)
		{
			return;
		}

		UnityEngine.Object badgeToSpawn = null;
		foreach (TopTierBadgeData.BadgeData badge in m_badgeData.Data)
		{
			// Later entries override earlier ones, so list order decides which badge wins.
			if (badge.RequiredTierCount <= tierCount)
			{
				badgeToSpawn = badge.Badge;
			}
		}

		if (badgeToSpawn != null)
		{
			GameObject newTopTierBadge = Instantiate(badgeToSpawn, Vector3.zero, Quaternion.identity) as GameObject;
			newTopTierBadge.transform.parent = this.transform;
			newTopTierBadge.transform.localPosition = Vector3.zero;
			newTopTierBadge.transform.localScale = Vector3.one;
			newTopTierBadge.transform.localRotation = Quaternion.identity;
		}
	}

	private void Clear()
	{
		for (int i = 0; i < this.transform.childCount; i++)
		{
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// this loop.
			Destroy(this.transform.GetChild(i).gameObject);
		}
	}
}
