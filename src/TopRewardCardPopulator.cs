/*
 * On enable, fetches the best rewards of reward tier 1 and shows each as card UI under one child
 * holder, hiding unused holders; a missing tier gives an empty list, so all holders are hidden.
 */
using Data;
using System.Collections.Generic;
using UnityEngine;

public class TopRewardCardPopulator : MonoBehaviour
{
    public GameObject AttackCardTemplate;

    public GameObject DefenseCardTemplate;

    public int NumberTopCardsToDisplay;

	void OnEnable()
	{
        RewardTier rewardTier = PersistentObjectComponent<RewardTierManager>.Instance.GetRewardTier(1);

        if (rewardTier != null)
        {
            Populate(rewardTier.GetBestXCards(NumberTopCardsToDisplay));
        }
        else
        {
            Populate(new List<GameReward>());
        }
	}

    void Populate(List<GameReward> cards)
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // Stops at the smallest of reward count, NumberTopCardsToDisplay and child count, e.g. 5
        // rewards, 3 to show and 4 holders fills 3.
        for(int i = 0; i < cards.Count && i < NumberTopCardsToDisplay && i < transform.childCount; i++)
		{
			GameReward reward = cards[i];
			Transform cardHolder = transform.GetChild(i);
			// A holder keeps its first child; a last child beyond it, such as a card added on an
			// earlier enable, is destroyed first.
			if (cardHolder.childCount > 1)
			{
				Destroy(cardHolder.GetChild(cardHolder.childCount - 1).gameObject);
			}
			
			cardHolder.gameObject.SetActive(true);

            GameObject cardUI = CardUtilities.CreateCardUIFromReward(reward, AttackCardTemplate, DefenseCardTemplate);

            Animator[] anims = cardUI.GetComponentsInChildren<Animator>();
            foreach (var anim in anims)
            {
                anim.enabled = false;
            }

            cardUI.transform.SetParent(cardHolder, false);
        }
    }
}
