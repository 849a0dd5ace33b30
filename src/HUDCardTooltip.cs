/*
 * Shows a card tooltip through the assigned TooltipManager and fills its CardTooltipPopulator with
 * the card, boost multiplier and buff flag; the returned object is the handle RemoveTooltip later
 * passes back to the manager to hide.
 */
using UnityEngine;

public class HUDCardTooltip : MonoBehaviour
{
    public TooltipManager TooltipManager;

    public GameObject TooltipTemplate;

    public GameObject ShowTooltip(Transform locator, Data.Card card, float multiplier, bool buffed)
    {
        GameObject tooltip = TooltipManager.CreateTooltip(TooltipTemplate, locator);

        CardTooltipPopulator populator = tooltip.GetComponent<CardTooltipPopulator>();
        if(populator != null)
        {
            populator.Card = card;
            // Stealth comes from the card's own hand skill type, not from a caller argument.
            populator.IsStealthed = card.HandSkill.Type == Data.HandSkillType.Stealth;
            populator.BoostMultiplier = multiplier;
            populator.IsBuffed = buffed;
            populator.Refresh();
        }

        return tooltip;
    }

    public void RemoveTooltip(GameObject tooltip)
    {
        TooltipManager.RemoveTooltip(tooltip);
    }
}
