/*
 * Publishes this HUD and its sub-managers through GameContext.Instance.HUD from Awake, and clears
 * that reference on destroy if the context still exists.
 */
using UnityEngine;

public class HUD : MonoBehaviour
{
	public HUDAttaboyManager AttaboyManager;
	public HUDScreenFlash ScreenFlash;
	public SwitcherooManager SwitcherooManager;
	public TooltipManager Tooltips;
	public UITopTierBadgeTooltip TopTierBadgeManager;

	private void Awake()
	{
		GameContext.Instance.HUD = this;
	}

	private void OnDestroy()
	{
		GameContext context = GameContext.Instance;
		if (context != null)
		{
			context.HUD = null;
		}
	}
}
