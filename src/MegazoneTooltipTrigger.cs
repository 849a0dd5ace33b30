/*
 * Shows at most one tooltip while held and removes it on release, looking up the MegazoneTooltip
 * on the megazone point manager each time.
 */
using UnityEngine;

public class MegazoneTooltipTrigger : MonoBehaviour
{
	public Transform Locator;
	
	private GameObject CurrentTooltip
	{
		get;
		set;
	}
	
	public void OnHeld()
	{
		GameContext gameContext = GameContext.Instance;
		BattleController controller = gameContext.Controller;
		GameAttackDeck attackDeck = gameContext.AttackDeck;
		
		// Holding only shows a tooltip while monsters are selecting actions and no card is chosen
		// yet.
		if (controller.CurrentState != BattleController.State.MonsterSelectAction || attackDeck.CardChosen)
			return;
		
		// Repeated OnHeld calls keep the existing tooltip instead of creating another.
		if(CurrentTooltip == null)
		{
			MegazoneTooltip tooltip = gameContext.MegazonePointManager.GetComponent<MegazoneTooltip>();
			CurrentTooltip = tooltip.ShowTooltip(Locator);
		}
	}
	
	public void OnReleased()
	{
		if (CurrentTooltip != null)
		{
			MegazoneTooltip tooltip = GameContext.Instance.MegazonePointManager.GetComponent<MegazoneTooltip>();
			tooltip.RemoveTooltip(CurrentTooltip);
			CurrentTooltip = null;
		}
	}
}
