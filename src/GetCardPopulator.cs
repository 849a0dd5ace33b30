/*
 * Shows card rewards one at a time. OnEnable copies the attack and defense card rewards from
 * RewardHandler.LastGameRewards into a list and shows the first. Each NextCard call shows the
 * following card, and once the list is empty it fires the "getcard.exit_screen" trigger. Each
 * shown card replaces the previous children and has its Holdable disabled.
 */
using UnityEngine;
using System.Collections.Generic;

using Data;
using Profile;

public class GetCardPopulator : MonoBehaviour
{
    public GameObject AttackCardTemplate;
    public GameObject DefenseCardTemplate;
	
	List<GameReward> m_lastCardRewards;
	
	void OnEnable()
	{
        m_lastCardRewards = new List<GameReward>();

        foreach (var reward in PersistentObjectComponent<RewardHandler>.Instance.LastGameRewards)
        {
            if (reward.Type == RewardType.AttackCard || reward.Type == RewardType.DefenseCard)
            {
                m_lastCardRewards.Add(reward);
            }
        }


		NextCard();
	}
	
	public void NextCard()
	{
		// With no card rewards at all, OnEnable leaves the screen at once.
		if (m_lastCardRewards.Count > 0)
		{
			PopulateNextCard();
		}
		else
		{
			gameObject.GetComponent<ButtonTrigger>().SetTrigger("getcard.exit_screen");
		}
	}
	
	void PopulateNextCard()
	{
		// Destroy old cards
		for (int i = 0; i < transform.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so childCount stays stable while this
			// loop runs.
			Destroy(transform.GetChild(i).gameObject);
		}
		
		// Cards are taken from the front, in the order the rewards were granted.
		GameReward reward = m_lastCardRewards[0];
		m_lastCardRewards.RemoveAt(0);

        GameObject newUiCard = CardUtilities.CreateCardUIFromReward(reward, AttackCardTemplate, DefenseCardTemplate);

		// Set the objects parent
		newUiCard.transform.SetParent(transform, false);
		
		// Disable the holdable
		Holdable holdableScript = newUiCard.GetComponent<Holdable>();
		if (holdableScript != null)
		{
			holdableScript.enabled = false;
		}
	}
}
