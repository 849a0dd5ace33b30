/*
 * Plays the glow animation on each card held by a locator of the deck.
 */
using UnityEngine;
public class AttackDeckAnimations : DeckAnimations
{
	public void Glow()
	{
		foreach (var locator in Deck.Locators)  
		{
			if (locator.Card != null)  {
				locator.Card.GetComponent<Animator>().Play("gamecard_glow");
			}
		}

	}
}
