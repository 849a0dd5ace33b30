/*
 * Grants the Facebook sign-in reward once, as a local inbox message with a fresh GUID, and builds
 * that reward's list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class FacebookAuthReward : MonoBehaviour
{
    public const int RewardTokenAmount = 400;

    public void GiveReward()
    {
        if (!Profile.PlayerProfile.PCubed.HasFacebookReward)
        {
            PersistentObjectComponent<InboxManager>.Instance.CreateLocalUserMessage(Inbox.GameMessageType.FacebookReward, System.Guid.NewGuid().ToString(), null);
        }
    }

    public static List<GameReward> GenerateRewards()
    {
        var rewards = new List<GameReward>();

        NUFFacebookRewards.GetCards(rewards, true);

        // The 400 tokens are added after the cards that GetCards appends.
        var tokenReward = new GameReward(RewardType.Tokens, RewardTokenAmount);
        rewards.Add(tokenReward);

        return rewards;
    }
}
