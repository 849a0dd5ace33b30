/*
 * Shows a top-tier badge tooltip while held, taking the count from the local player, a leaderboard
 * entry's PublicUserState or the current match opponent, depending on ShowLocatorType. Start gets
 * the tooltip owner from the UIRoot-tagged object, falling back to the HUD's TopTierBadgeManager,
 * then refreshes. OnEnable refreshes again only after Start has run.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;

public class UIBadgeTooltipTrigger : MonoBehaviour
{
	public enum LocatorType
	{
		Player,
		LeaderboardEntry,
		Battle
	}

	public Transform AboveLocator;

	public Transform BelowLocator;

	public LocatorType ShowLocatorType;

	public MCTPublicUserState PublicUserState { get; set; }

	UITopTierBadgeTooltip Tooltip { get; set; }

	GameObject CurrentTooltip { get; set; }

	int m_topTierCount = 0;

	/// <summary>
	/// OnEnable runs before Start on first activation; this keeps it from refreshing before Start.
	/// </summary>
	bool m_initialised = false;

	void OnEnable()
	{
		if(m_initialised) Refresh();
	}

	void Start()
	{
		GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");
		if(uiRoot != null) 
		{
			Tooltip = uiRoot.GetComponent<UITopTierBadgeTooltip>();

			if(Tooltip == null)
			{
				Tooltip = GameContext.Instance.HUD.TopTierBadgeManager;
			}
		}

		Refresh();
		m_initialised = true;
	}

	public void Refresh()
	{
		switch(ShowLocatorType)
		{
		case LocatorType.Player:
			m_topTierCount = Profile.PlayerProfile.PCubed.TopTierCount;
			break;
		case LocatorType.LeaderboardEntry:
			// A null PublicUserState leaves m_topTierCount unchanged.
			if(PublicUserState != null)
			{
				m_topTierCount = PublicUserState.TopTierCount;
			}
			break;
		case LocatorType.Battle:
			if(PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState != null)
			{
				m_topTierCount = PersistentObjectComponent<CurrentMatch>.Instance.OpponentUserState.TopTierCount;
			}
			break;
		}
	}

	public void OnHeld()
	{
		if(CurrentTooltip == null)
		{
            // A count of zero shows nothing; a badge below world y 0 places the tooltip above,
            // otherwise below.
            if(m_topTierCount > 0)
			{
                if (transform.position.y < 0)
                {
                    CurrentTooltip = Tooltip.ShowTooltip(AboveLocator, true, m_topTierCount);
                }
                else
                {
                    CurrentTooltip = Tooltip.ShowTooltip(BelowLocator, false, m_topTierCount);
                }
            }
		}
	}

	public void OnReleased()
	{
		if(CurrentTooltip != null)
		{
			Tooltip.RemoveTooltip(CurrentTooltip);
			CurrentTooltip = null;
		}
    }
}
