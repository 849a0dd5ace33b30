/*
 * Thin wrapper that creates and removes tooltips from one fixed template through the assigned
 * TooltipManager.
 */
using UnityEngine;

public class MegazoneTooltip : MonoBehaviour
{
	public TooltipManager TooltipManager;
	public GameObject TooltipTemplate;
	
	public GameObject ShowTooltip(Transform locator)
	{
		return TooltipManager.CreateTooltip(TooltipTemplate, locator);
	}
	
	public void RemoveTooltip(GameObject tooltip)
	{
		TooltipManager.RemoveTooltip(tooltip);
	}
	
}
