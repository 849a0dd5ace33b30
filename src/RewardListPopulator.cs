using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills this object with one child entry per reward tier of the player's current league,
/// rebuilding the list every time it is enabled.
/// </summary>
public class RewardListPopulator : MonoBehaviour
{
    public GameObject RewardEntryTemplate;
    
    private void OnEnable()
    {
        PopulateEntries();
    }

    /// <summary>
    /// Clear the entries in the list (Destroy each child object in our container)
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void PopulateEntries()
    {
        // Old entries are cleared before the readiness check, so the list stays empty rather than
        // stale until the leaderboard announcement has arrived.
        Clear();

        //only populate if we've got the reward data sent to us
        if (!OnlineState.Instance.IsLeaderboardAnnouncementReceived())
        {
            return;
        }

        List<RewardTier> rewards = RewardTierManager.Instance.CurrentLeagueRewards;

        for (int i = 0; i < rewards.Count; ++i)
        {
            GameObject rewardEntry = Instantiate(RewardEntryTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            rewardEntry.transform.SetParent(transform, false);
            // Names are zero-padded to two digits, so tier 3 becomes "RewardTier_03".
            rewardEntry.transform.name = string.Format("RewardTier_{0:00}", i);

            UIRewardTierEntry entry = rewardEntry.GetComponent<UIRewardTierEntry>();
            entry.Populate(i, rewards[i]);
        }
    }
}
