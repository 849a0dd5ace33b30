/*
 * Creates a local leaderboard reward inbox message for the league and tier typed in, using a fresh
 * GUID as the message id.
 */
using System;
using Inbox;
using UnityEngine;
using UnityEngine.UI;

public class DebugGiveReward : MonoBehaviour
{
	public Text LeagueInput;
	public Text TierInput;

	public void GiveReward()
	{
		var league = 1;
		var tier = 1;
		
		if (LeagueInput != null)
		{
			league = Convert.ToInt32(LeagueInput.text);
		}

		if (TierInput != null)
		{
			// Tier is typed 1-based and used 0-based, clamped at 0. Both inputs must parse as
			// integers.
			tier = Convert.ToInt32(TierInput.text) - 1;

			if (tier < 0)
			{
				tier = 0;
			}
		}

		var message = PersistentObjectComponent<RewardTierManager>.Instance.GetRewardInfo(league, tier);
		PersistentObjectComponent<InboxManager>.Instance.CreateLocalUserMessage(Inbox.GameMessageType.LeaderboardReward, Guid.NewGuid().ToString(), message);
	}
}
