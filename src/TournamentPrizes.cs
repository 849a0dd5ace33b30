/*
 * Fills and plays the tournament prize popup from a reward message. The static Show finds the
 * popup under the tagged UIRoot and calls the private Show, which turns the message into a
 * RewardInfo. PopulateRewardData then sums currency and collects card slots, and PopulateUI sets
 * currency texts, rank, ribbons and card previews before the enter trigger fires. Without a
 * RewardInfo the rewards are claimed at once and the panel is not shown. OnClaimPrizes claims and
 * then plays the exit trigger.
 */
using UnityEngine;
using Data;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TournamentPrizes : MonoBehaviour
{
	[Header("Display Settings")]
	public Color RibbonColorCommon = Color.white;
	public Color RibbonColorTop = Color.white;

	/// <summary>
	/// Card rewards gathered by PopulateRewardData; replaced with a new list on every Show so
	/// earlier messages do not carry over.
	/// </summary>
	List<CardSlot> m_cardRewards = new List<CardSlot>();
	/// <summary>
	/// Pairs a reward card with its kind, which picks both the template and the holder: m_Card2 for
	/// attack, m_Card1 for defense.
	/// </summary>
	public class CardSlot
	{
		public CardSlot(Card card, bool isAttackCard)
		{
			Card = card;
			IsAttackCard = isAttackCard;
		}

		public Card Card { get; private set; }

		public bool IsAttackCard { get; private set; }
	}

	[SerializeField]
	[Header("Rank UI")]
	private Text m_textTrophyRank;
	[SerializeField]
	private Text m_textDivider;
	[SerializeField]
	private Text m_textTier;
	[SerializeField]
	private Image m_prizeTierImage;

	[SerializeField]
	[Header("Ribbons")]
	private Image m_tierRibbonLeft;
	[SerializeField]
	private Image m_tierRibbonRight;
	[SerializeField]
	private Image m_ribbonLeft;
	[SerializeField]
	private Image m_ribbonRight;
	[SerializeField]
	private Image m_border;

	[Header("Currency UI")]
	[SerializeField]
	private Text m_textPremiumCurrency;
	[SerializeField]
	private Text m_textTokens;
	[SerializeField]
	private Text m_textEnergy;

	/// <summary>
	/// Used instead of the three texts above when there are neither card rewards nor chance cards.
	/// </summary>
	[SerializeField]
	private Text m_textCurrencyOnlyPC;
	[SerializeField]
	private Text m_textCurrencyOnlyTokens;
	[SerializeField]
	private Text m_textCurrencyOnlyEnergy;

	[Header("Card UI")]
	[SerializeField]
	GameObject m_chanceOfDiamond;
	[SerializeField]
	GameObject m_chanceOfGold;
	[SerializeField]
	GameObject m_chanceOfSilver;
	[SerializeField]
	GameObject m_chanceOfBronze;
	[SerializeField]
	Text m_cardCount;
	[SerializeField]
	Text m_chanceOfText;

	[SerializeField]
	GameObject m_CardsLayoutGroup;
	[SerializeField]
	GameObject m_Card1;
	[SerializeField]
	GameObject m_Card2;
	[SerializeField]
	GameObject m_attackCardTemplate;
	[SerializeField]
	GameObject m_defenseCardTemplate;

	[SerializeField]
	GameObject m_cardRewardLayoutGroup;
	[SerializeField]
	GameObject m_currencyOnlyRewardGroup;
	[SerializeField]
	GameObject m_gachaCardPack;
	[Header("Masks")]
	[SerializeField]
	GameObject m_gachaMaskGroup;
	private Animator m_animator;
	public UIRoot UIRoot { get; set; }

	private string m_rewardsGUID;
	private GameMessage m_gameMessage;

	StringTableData m_stringTable;
	RewardInfo m_rewardInfo;

	/// <summary>
	/// Per-type totals from PopulateRewardData, reset to zero on each Show.
	/// </summary>
	int m_premiumCount;
	int m_tokensCount;
	int m_energyCount;
	int m_numberOfChanceCards;

	///<summary>
	///Shows the tournament prize panel. Needs to be here rather than the UIRoot manually because that doesn't clean up its panels between inboxes
	///</summary>
	public static void Show(string rewardsGUID, GameMessage rewards)
	{
		// Does nothing if no object has the UIRoot tag or no popup named TournamentPrizes is
		// found.
		GameObject uiRootObject = GameObject.FindGameObjectWithTag("UIRoot");
		if(uiRootObject != null)
		{
			UIRoot uiRoot = uiRootObject.GetComponent<UIRoot>();

			GameObject tournamentPrizesPopup = uiRoot.Popups.GetChildByName("TournamentPrizes");
			if(tournamentPrizesPopup != null)
			{
				TournamentPrizes prizes = tournamentPrizesPopup.GetComponent<TournamentPrizes>();
				// Set before the instance Show, which reads its Animator.
				prizes.UIRoot = uiRoot;
				prizes.Show(uiRootObject, rewardsGUID, rewards);
			}
		}
	}

    private void Show(GameObject uiRootObject, string rewardsGUID, GameMessage rewards)
	{
		m_stringTable = Database.Instance.GetData<StringTableData>();
		// The animator for the enter and exit triggers is on the UIRoot, not on this popup.
		m_animator = UIRoot.GetComponent<Animator>();

		m_rewardsGUID = rewardsGUID;
		m_gameMessage = rewards;
		m_cardRewards = new List<CardSlot>();
		m_premiumCount = 0;
		m_tokensCount = 0;
		m_energyCount = 0;

		// Test messages carry a ready RewardInfo in TestData; TestData of another type becomes
		// null through the as cast and leads to an immediate claim.
		if(!rewards.IsTestMessage)
		{
			m_rewardInfo = PersistentObjectComponent<RewardHandler>.Instance.ParseRewardInfo(rewards);
		}
		else
		{
			m_rewardInfo = rewards.TestData as RewardInfo;
		}

        if (m_rewardInfo != null)
        {
            // Set before PopulateUI, which reads it for the card count text and the layout choice;
            // PopulateRewardData must also run first because PopulateUI reads its sums and card
            // list.
            m_numberOfChanceCards = m_rewardInfo.NumberOfChanceCards;

            PopulateRewardData();
            PopulateUI();

			m_animator.SetTrigger("inbox_reward.enter");

			return;
        }
		
		// With no RewardInfo the popup never opens and the claim still goes ahead.
		ClaimRewards();
	}

	void PopulateRank()
	{
		// Texture index is Tier - 1, so tier 3 reads index 2; the ribbon lookup below uses the
		// same index.
		m_prizeTierImage.sprite = PersistentObjectComponent<PrizeTierTextures>.Instance.GetPrizeTierTexture(m_rewardInfo.Tier - 1);

        m_textTier.text = m_rewardInfo.Tier.ToString("N0");
        // N0 gives group separators and no decimals, e.g. rank 12345 shows as #12,345 under an
        // English culture.
        m_textTrophyRank.text = string.Format("#{0}", m_rewardInfo.Rank.ToString("N0"));
        m_textDivider.text = string.Format("YOU REACHED RANK #{0}!", m_rewardInfo.Rank.ToString("N0"));

        Sprite[] ribbons = PersistentObjectComponent<PrizeTierTextures>.Instance.GetTrophyRibbonSprites(m_rewardInfo.Tier - 1);

        // Index 0 is the left ribbon and index 1 the right.
        m_tierRibbonLeft.sprite = ribbons[0];
        m_tierRibbonRight.sprite = ribbons[1];

        // Tier 1 uses RibbonColorTop; any higher tier uses RibbonColorCommon.
        if (m_rewardInfo.Tier > 1)
        {
            m_ribbonLeft.color = RibbonColorCommon;
            m_ribbonRight.color = RibbonColorCommon;
            m_border.color = RibbonColorCommon;
        }
        else
        {
            m_ribbonLeft.color = RibbonColorTop;
            m_ribbonRight.color = RibbonColorTop;
            m_border.color = RibbonColorTop;
        }
	}

	void PopulateUI()
	{
		// More than one chance card picks the plural string and zero or one the singular, with the
		// count as parameter, e.g. 3 picks the multi string with "3".
		m_cardCount.text = m_stringTable.TranslateWithParameter(m_numberOfChanceCards > 1 ? "ID_PRIZELIST_MULTI_CARD" : "ID_PRIZELIST_SINGLE_CARD", Convert.ToString(m_numberOfChanceCards));
		m_chanceOfText.text = m_stringTable.Translate("ID_PRIZELIST_CHANCEOF");

		// Any card reward or chance card uses the card layout and its currency texts; otherwise
		// only the currency-only group is shown with its own texts.
		if (m_cardRewards.Count > 0 || m_numberOfChanceCards > 0)
		{
            PopulateCurrencyNode(m_textPremiumCurrency, m_premiumCount);
            PopulateCurrencyNode(m_textTokens, m_tokensCount);
            PopulateCurrencyNode(m_textEnergy, m_energyCount);

			//Show card rewards
			m_currencyOnlyRewardGroup.gameObject.SetActive(false);
			m_cardRewardLayoutGroup.gameObject.SetActive(true);
		}
		else
		{
			//Show currency amounts
			m_currencyOnlyRewardGroup.gameObject.SetActive(true);
			m_cardRewardLayoutGroup.gameObject.SetActive(false);

			PopulateCurrencyNode(m_textCurrencyOnlyPC, m_premiumCount);
			PopulateCurrencyNode(m_textCurrencyOnlyTokens, m_tokensCount);
			PopulateCurrencyNode(m_textCurrencyOnlyEnergy, m_energyCount);
		}

        // Rank and card previews are filled in both layouts.
        PopulateRank();
        PopulateCardUI();
	}

	void PopulateCardUI()
	{
		int cardRewardAmount = m_cardRewards.Count;

		// With card rewards, the fixed card holders replace the gacha pack and its mask; both
		// holders start hidden, and a holder is shown only when a card of its kind exists.
		if (cardRewardAmount > 0)
		{
            m_gachaCardPack.SetActive(false);
            m_gachaMaskGroup.SetActive(false);

            m_CardsLayoutGroup.SetActive(true);
            m_Card1.SetActive(false);
            m_Card2.SetActive(false);

            // Each slot clears the cards already in its holder before adding its own.
            foreach (CardSlot cardSlot in m_cardRewards)
			{
				if(cardSlot.IsAttackCard)
				{
                    DestroyExistingCards(m_Card2);
					m_Card2.SetActive(true);
				}
				else
				{
                    DestroyExistingCards(m_Card1);
                    m_Card1.SetActive(true);
                }

				// A null result leaves the holder active but empty.
				GameObject cardUI = CardUtilities.CreateCardUI(cardSlot.Card.CardID, cardSlot.IsAttackCard, m_attackCardTemplate, m_defenseCardTemplate, null, true);
				if(cardUI != null)
				{
					// Parents under the same holder that was cleared above.
					cardUI.transform.SetParent(cardSlot.IsAttackCard ? m_Card2.transform : m_Card1.transform, false);

                    //Disable animators on cards.
                    Animator[] anims = cardUI.GetComponentsInChildren<Animator>(true);

                    foreach (var anim in anims)
                    {
                        anim.enabled = false;
                    }
                }
			}
        }
		else
		{
            m_gachaCardPack.SetActive(true);
            m_gachaMaskGroup.SetActive(true);
            m_CardsLayoutGroup.SetActive(false);
        }

		//Only show chance arrows when there are chance cards to display
		if (m_numberOfChanceCards > 0 || m_cardRewards.Count > 0)
		{
			ActivateChanceOfNode(m_chanceOfBronze, m_rewardInfo.ChanceOfBronze);
			ActivateChanceOfNode(m_chanceOfSilver, m_rewardInfo.ChanceOfSilver);
			ActivateChanceOfNode(m_chanceOfGold, m_rewardInfo.ChanceOfGold);
			ActivateChanceOfNode(m_chanceOfDiamond, m_rewardInfo.ChanceOfDiamond);
        }
	}

    /// <summary>
    /// Removes card populator components under the node, including inactive children, and the
    /// card objects that hold them.
    /// </summary>
    void DestroyExistingCards(GameObject node)
    {
        // The result includes the node itself, so populators on the node are removed too, but the
        // node is never destroyed because it is not its own child.
        Transform[] cardTransforms = node.transform.GetComponentsInChildren<Transform>(true);
        foreach (var transform in cardTransforms)
        {
            AttackCardPopulator attackPopulator = transform.GetComponent<AttackCardPopulator>();

            if (attackPopulator != null)
            {
                Destroy(attackPopulator);
            }

            DefenseCardPopulator defensePopulator = transform.GetComponent<DefenseCardPopulator>();

            if (defensePopulator != null)
            {
                Destroy(defensePopulator);
            }

            // Only direct children that carry a populator on themselves or below are destroyed.
            // Destroy is deferred to the end of the frame, so this lookup still finds the
            // populators removed above.
            if (transform.parent == node.transform &&
                (transform.GetComponentInChildren<AttackCardPopulator>(true) != null || transform.GetComponentInChildren<DefenseCardPopulator>(true) != null))
            {
                Destroy(transform.gameObject);
            }
        }
    }

	void ActivateChanceOfNode(GameObject rarityChanceOfNode, bool isChanceOf)
	{
		if (isChanceOf)
		{
            rarityChanceOfNode.transform.gameObject.SetActive(true);
        }
		else
		{
            rarityChanceOfNode.transform.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Toggles the text's parent, so the whole currency entry hides for zero or negative amounts;
	/// shown amounts read e.g. +250.
	/// </summary>
	void PopulateCurrencyNode(Text currencyText, int amount)
	{
		if (amount > 0)
		{
			currencyText.transform.parent.gameObject.SetActive(true);
			currencyText.text = string.Format("+{0}", amount);
		}
		else
		{
			currencyText.transform.parent.gameObject.SetActive(false);
		}
	}

    void PopulateRewardData()
    {
        // Amounts of one currency type add up, e.g. two 50-token rewards give 100; other reward
        // types are ignored.
        foreach (GameReward reward in m_rewardInfo.GameRewards)
        {
            switch (reward.Type)
            {
                case RewardType.PremiumCurrency:
                    m_premiumCount += reward.Amount;
                    break;
                case RewardType.Tokens:
                    m_tokensCount += reward.Amount;
                    break;
                case RewardType.Energy:
                    m_energyCount += reward.Amount;
                    break;
                case RewardType.DefenseCard:
                    m_cardRewards.Add(new CardSlot(reward.Card, false));
                    break;
                case RewardType.AttackCard:
                    m_cardRewards.Add(new CardSlot(reward.Card, true));
                    break;
                default:
                    break;
            }
        }
    }

    public void OnClaimPrizes()
	{
		// The claim is made before the exit trigger is set.
		ClaimRewards();
		ExitScreen();
	}

	void ClaimRewards()
	{
		// Input shield goes up before the claim request.
		InputShield.EnableInputShield();
		PersistentObjectComponent<RewardHandler>.Instance.ClaimLeaderboardRewards(m_rewardInfo, m_rewardsGUID, m_gameMessage);
	}

	public void ExitScreen()
	{
		m_animator.SetTrigger("inbox_reward.exit_screen");
	}
}
