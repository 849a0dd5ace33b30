/*
 * Base for leaderboard list screens. On enable it draws straight from the cache if it is current.
 * Otherwise it clears the rows, shows a spinner and asks CacheManager to refresh; the
 * LeaderboardsCache ready event then calls PopulateEntries, and a failure hides the spinner.
 * Populate builds one row per score under this transform. For each row it picks a colour set and
 * fills in the badge, tooltip, alias, rank, score and reward tier.
 */
using UnityEngine;
using UnityEngine.UI;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public abstract class GenericPopulator : MonoBehaviour
{
    public LeaderboardDisplaySettings DisplaySettings;
    public GameObject LeaderBoardEntryAllTemplate;
    public GameObject LoadingSpinner;

    protected abstract void PopulateEntries();

    private void Awake()
    {
        // Subscribed for the object's whole lifetime rather than only while enabled, so ready
        // events still repopulate a disabled list.
        LeaderboardsCache.OnCacheReady += PopulateEntries;
        LeaderboardsCache.OnCacheFailure += HideLoadingSpinner;
    }

    private void OnDestroy()
    {
        LeaderboardsCache.OnCacheReady -= PopulateEntries;
        LeaderboardsCache.OnCacheFailure -= HideLoadingSpinner;
    }

    private void OnEnable()
    {
        // NeedsUpdating is also true when only the refresh interval has lapsed, so existing rows
        // are cleared and reloaded then too.
        if (!CacheManager.Instance.NeedsUpdating())
        {
            PopulateEntries();
        }
        else
        {
            Clear();
            ShowLoadingSpinner();
            CacheManager.Instance.UpdateCaches();
        }
    }

    public void Clear()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every child is visited.
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    protected virtual void ShowLoadingSpinner()
    {
        if (LoadingSpinner != null)
        {
            LoadingSpinner.SetActive(true);
            LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");
        }
    }

    protected void HideLoadingSpinner()
    {
        if (LoadingSpinner != null)
        {
            LoadingSpinner.GetComponent<Animator>().StopPlayback();
            LoadingSpinner.SetActive(false);
        }
    }

    /// <summary>
    /// length sets how many rows are built and must not exceed scores.Length.
    /// </summary>
    protected virtual void Populate(MelriLor.PCubed.Services.LeaderboardScore[] scores, int length, bool isTop)
    {
        User currentUser = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;
        for (int i = 0; i < length; ++i)
        {
            GameObject go = null;
            // set the appropriate color scheme
            // NOTE: From this point, scores[i].Alias may contain a psuedo-random rendezvous
            MelriLor.PCubed.Services.LeaderboardScore score = scores[i];
            bool isPlayer = score.UserID == currentUser.PCubedID;
            LeaderboardDisplaySettings.PopulationData settings = null;
            if (isPlayer)
            {
                // The player's own row uses the Player colours even inside the top section.
                settings = DisplaySettings.Player;
            }
            else
            {
                settings = isTop ? DisplaySettings.Top : DisplaySettings.Regular;
            }

            go = Instantiate(LeaderBoardEntryAllTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            go.transform.SetParent(transform, false);
            // "{0:00}" pads to two digits: i=7 gives "leaderboard_07", while i=123 gives
            // "leaderboard_123".
            go.name = string.Format("leaderboard_{0:00}", i);
            UILeaderboardEntry entry = go.GetComponent<UILeaderboardEntry>();
            int reward = RewardTierManager.Instance.GetRewardTierNumber(score.Rank);

            // Badge Related
            TopTierBadge badgeScript = go.GetComponent<TopTierBadge>();
            UIBadgeTooltipTrigger badgeTooltip = go.GetComponent<UIBadgeTooltipTrigger>();

            // Decode the public user state data
            MCTPublicUserState publicUserState = new MCTPublicUserState();
            publicUserState.Decode(score.PublicUserState);

            // The template must carry TopTierBadge and UIBadgeTooltipTrigger components, because
            // they are used without null checks.
            badgeScript.SetupBadge(publicUserState.TopTierCount);
            badgeTooltip.PublicUserState = publicUserState;

            // Use current users alias (NOT score.Alias) to avoid inconsistencies with pseudo-random rendezvous
            string alias = isPlayer ? currentUser.Alias : score.Alias;
            entry.Populate(alias, score.Rank, score.Score, reward, settings);
        }
    }
}
