/*
 * Creates a card tooltip from the above or below template through the assigned TooltipManager and
 * fills its CardTooltipPopulator with the card; RemoveTooltip hides the returned object.
 */
using UnityEngine;
using Data;

public class UICardTooltip : MonoBehaviour
{
    public TooltipManager TooltipManager;

    [Tooltip("Tooltip that displays above card")]
    public GameObject TopTooltipTemplate;

    [Tooltip("Tooltip that displays below card")]
    public GameObject BottomTooltipTemplate;

    public GameObject ShowTooltip(Transform locator, bool displayAbove, Card card)
    {
        GameObject tooltip = TooltipManager.CreateTooltip((displayAbove) ? TopTooltipTemplate : BottomTooltipTemplate, locator);

        CardTooltipPopulator populator = tooltip.GetComponent<CardTooltipPopulator>();
        if(populator != null)
        {
            populator.Card = card;
            // Always 1 here, unlike the HUD card tooltip, which receives an element or rarity
            // multiplier.
            populator.BoostMultiplier = 1;
            populator.Refresh();
        }

        return tooltip;
    }

    public void RemoveTooltip(GameObject tooltip)
    {
        TooltipManager.RemoveTooltip(tooltip);
    }
}
