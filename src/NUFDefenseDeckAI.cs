/*
 * Defense deck AI that always plays the first card offered, or nothing when none is offered.
 */
using UnityEngine;

using System.Collections.Generic;

public class NUFDefenseDeckAI : GameDefenseDeckAI
{
	public override GameObject SelectCard(List<GameObject> cards)
	{
		if (cards.Count == 0)
		{
			return null;
		}
		else
		{
			return cards[0];
		}
	}
}
