/*
 * Holds debug buttons that heal or damage the target by 1000, bring it down to one health point,
 * or shuffle the deck. Each health change refreshes the health animation component so the display
 * follows the new value.
 */
using UnityEngine;

public class DebugBattleTarget : MonoBehaviour
{
	public TargetableComponent Target;
	public GameDeck Deck;
	
	public void Heal()
	{
		if(Target != null)
		{
			var health = Target.Health;
			health.Heal(1000);

			var anim = health.GetComponent<HealthAnimationComponent>();
			anim.Refresh();
		}
	}
	
	public void Damage()
	{
		if(Target != null)
		{
			var health = Target.Health;
			health.Damage(1000);

			var anim = health.GetComponent<HealthAnimationComponent>();
			anim.Refresh();
		}
	}
	
	public void OneHP()
	{
		if(Target != null)
		{
			var health = Target.Health;
			// Deals current health minus one, e.g. 249 damage at 250 health, aiming to leave one
			// point.
			health.Damage(health.CurrentHealth - 1);

			var anim = health.GetComponent<HealthAnimationComponent>();
			anim.Refresh();
		}
	}
	
	public void ShuffleDeck()
	{
		if(Deck != null)
		{
			Deck.ShuffleDeck();

			var debugTrigger = GetComponentInParent<DebugTrigger>();
			if(debugTrigger != null)
			{
				debugTrigger.RefreshAll();
			}
		}
	}
}
