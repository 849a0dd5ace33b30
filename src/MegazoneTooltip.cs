using UnityEngine;

public class MegazoneTooltip : MonoBehaviour
{
	public TooltipManager TooltipManager;
	public GameObject TooltipTemplate;
	
	/// <summary>
	/// Returns the created tooltip so the caller can later pass it to RemoveTooltip.
	/// </summary>
	public GameObject ShowTooltip(Transform locator)
	{
		GameObject currentTooltip = TooltipManager.CreateTooltip(TooltipTemplate, locator);
		return currentTooltip;
	}
	
	public void RemoveTooltip(GameObject tooltip)
	{
		TooltipManager.RemoveTooltip(tooltip);
	}
	
}
