/*
 * Builds Facebook reward cards by shuffling the asset's attack or defense card IDs and appending
 * rewards until the reward list reaches the asset's count.
 */
using UnityEngine;
using System.Collections.Generic;


public static class NUFFacebookRewards
{
	static public bool GetCards(List<GameReward> rewards, bool isAttackCard)
	{
		var settings = Resources.Load<NUFFacebookRewardCards>("Data/NUF/NUFFacebookRewardCards");
		if (isAttackCard)
		{
			GetCards(rewards, settings.AttackCards, settings.NumberOfCardsToGive, isAttackCard);
		}
		else
		{
			GetCards(rewards, settings.DefenseCards, settings.NumberOfCardsToGive, isAttackCard);
		}
		// Returns true in every case, unlike the card pack gift.
		return true;
	}

	static private void GetCards(List<GameReward> rewards, int[] cardsOriginal, int numberOfCards, bool isAttackCard)
	{
		List<int> cards = new List<int>(cardsOriginal);
		cards.Shuffle();
		foreach (int cardID in cards)
		{
			GameReward reward = new GameReward(isAttackCard, cardID);
			rewards.Add(reward);
			// The limit counts rewards already in the list; e.g. an empty list with
			// NumberOfCardsToGive 3 receives the first 3 IDs of the shuffled list.
			if (rewards.Count >= numberOfCards)
			{
				break;
			}
		}
	}
}
