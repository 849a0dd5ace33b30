
/*
 * Builds the card rewards for the two tutorial gift steps by shuffling a configured list of card
 * IDs and appending rewards until the reward list reaches a count.
 */
using UnityEngine;
using System.Collections.Generic;

public static class NUFCardPacks
{
	static public bool GetCards(List<GameReward> rewards)
	{
		Profile.ProfileNUF.NUFStep step = Profile.PlayerProfile.NUF.CurrentStep;
		// At any step other than the two gift steps this adds nothing and returns false; the
		// premium pack gives attack-flagged rewards and the regular pack non-attack ones.
		if (step == Profile.ProfileNUF.NUFStep.GiftPremiumCardPack ||
		    step == Profile.ProfileNUF.NUFStep.GiftRegularCardPack)
		{
			NUFCardPackDefinition definition = Resources.Load<NUFCardPackDefinition>("Data/NUF/NUFCardPackDefinitions");
			if (step == Profile.ProfileNUF.NUFStep.GiftPremiumCardPack)
			{
				GetCards(rewards, definition.FirstCardPack, definition.NumCardsInFirstCardPack, true);
			}
			else if (step == Profile.ProfileNUF.NUFStep.GiftRegularCardPack)
			{
				GetCards(rewards, definition.SecondCardPack, definition.NumCardsInSecondCardPack, false);
			}
			return true;
		}

		return false;
	}

	static private void GetCards(List<GameReward> rewards, int[] cardsOriginal, int maxCount, bool isAttackCard)
	{
		// The IDs are copied into a new list, so shuffling does not reorder the loaded asset's
		// array.
		List<int> cards = new List<int>(cardsOriginal);
		cards.Shuffle();
		foreach (int cardID in cards)
		{
			GameReward reward = new GameReward(isAttackCard, cardID);
			rewards.Add(reward);
			// The limit counts the whole reward list, including entries it held before the call;
			// e.g. with 2 existing rewards and maxCount 5, only 3 cards are added. A non-empty
			// pack always adds at least one card, because the check follows the add.
			if (rewards.Count >= maxCount)
			{
				break;
			}
		}
	}
}
