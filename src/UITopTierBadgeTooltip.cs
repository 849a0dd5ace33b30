/*
 * Creates a badge tooltip from the above or below template through the assigned TooltipManager,
 * then gives its BadgeTooltipPopulator the top-tier count and refreshes it; RemoveTooltip hands
 * the object back to the manager to hide.
 */
using UnityEngine;
using Data;

public class UITopTierBadgeTooltip : MonoBehaviour
{
    public TooltipManager TooltipManager;

    [Tooltip("Tooltip that displays above card")]
    public GameObject TopTooltipTemplate;

    [Tooltip("Tooltip that displays below card")]
    public GameObject BottomTooltipTemplate;

    public GameObject ShowTooltip(Transform locator, bool displayAbove, int topTierCount)
    {
        GameObject tooltip = TooltipManager.CreateTooltip((displayAbove) ? TopTooltipTemplate : BottomTooltipTemplate, locator);

        BadgeTooltipPopulator populator = tooltip.GetComponent<BadgeTooltipPopulator>();
		// A template without the populator still shows, but its fields are not filled.
		if(populator != null)
		{
			populator.TopTierCount = topTierCount;
			populator.Refresh();
        }

        return tooltip;
    }

    public void RemoveTooltip(GameObject tooltip)
    {
        TooltipManager.RemoveTooltip(tooltip);
    }
}
