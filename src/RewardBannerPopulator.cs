using UnityEngine;

public class RewardBannerPopulator : MonoBehaviour {

    public GameObject RewardBannerTemplate;
    
    private void OnEnable()
    {
        PopulateEntries();
    }

    /// <summary>
    /// Populate the reward scroll rect
    /// </summary>
    public void PopulateEntries()
    {
        //Destroy all children of the scrollrect
        for (int childIndex = 0; childIndex < transform.childCount; childIndex++)
        {
            // Destroy is deferred until the end of the frame, so the index-based loop still sees
            // every child while it runs.
            Destroy(transform.GetChild(childIndex).gameObject);
        }

        // The list is left empty until the tiers are ready; the method runs again each time the
        // object is enabled.
        if (!RewardTierManager.Instance.RewardTiersReady)
            return;

        var currentLeagueRewards = RewardTierManager.Instance.CurrentLeagueRewards;

        // We want ALL the rewards tiers for the CURRENT LEAGUE
       for (int entryIndex = 0; entryIndex < currentLeagueRewards.Count; entryIndex++)
        {
            var reward = Instantiate(RewardBannerTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            reward.transform.SetParent(transform, false);
            // Every banner gets the same name, "rewardbanner_00", because the format argument is
            // the constant 0 and not entryIndex.
            reward.name = string.Format("rewardbanner_{0:00}", 0);
            var bannerEntry = reward.GetComponent<UIRewardBannerEntry>();

            bannerEntry.Populate(currentLeagueRewards[entryIndex], entryIndex, 0);
        }
    }
}
