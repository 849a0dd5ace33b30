/*
 * Fills one reward-tier row. It sets the rank range text, a ranks-to-next-tier label, a tier image
 * chosen by index, and the amount for each tokens, premium currency or energy reward above zero.
 * Reward widgets are only switched on here and never off, so a reused row keeps widgets shown from
 * earlier data.
 */
using Data;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRewardBannerEntry : MonoBehaviour
{
	[SerializeField] private Text m_rankToNextTier;
	[SerializeField] private Text m_ranks;
	[SerializeField] private GameObject m_prizeTierImage;
	[SerializeField] public List<Sprite> PrizeTierTextures = new List<Sprite>();
	[SerializeField] private Sprite PrizeTierTextureDefault;
	public GameObject Tokens;
	public Text TokensAmount;
	public GameObject PremiumCurrency;
	public Text PremiumCurrencyAmount;
	public GameObject Energy;
	public Text EnergyAmount;

	public void Populate(RewardTier rewardTier, int tierIndex, int rankToNextTier)
	{
		m_ranks.text = rewardTier.GetRanksString();

		m_rankToNextTier.text = string.Empty;
		// The label stays empty for tier 0 or when zero ranks remain. For example, tier 2 with 15
		// ranks shows "15 " followed by the translated text.
		if(tierIndex != 0 && rankToNextTier != 0)
		{
			var stringTable = Database.Instance.GetData<StringTableData>();
			m_rankToNextTier.text = rankToNextTier + " " + stringTable.Translate("ID_REWARDBANNERNEXTTIER");
		}
		else
		{
			m_rankToNextTier.text = string.Empty;
		}

		if(m_prizeTierImage != null)
		{
			// An index past the end of the list uses the default sprite, while a null entry inside
			// the list leaves the current sprite unchanged.
			if(tierIndex < PrizeTierTextures.Count)
			{
				if(PrizeTierTextures[tierIndex] != null)
				{
					m_prizeTierImage.GetComponent<Image>().sprite = PrizeTierTextures[tierIndex];
				}
			}
			else
			{
				m_prizeTierImage.GetComponent<Image>().sprite = PrizeTierTextureDefault;
			}
		}

		foreach(GameReward rew in rewardTier.GameRewardPack.GameRewards)
		{
			if(rew.Type == RewardType.Tokens && rew.Amount > 0)
			{
				Tokens.SetActive(true);
				// The N0 format adds group separators and no decimals, so 12500 shows as 12,500 in
				// an English culture.
				TokensAmount.text = rew.Amount.ToString("N0");
			}
			else if(rew.Type == RewardType.PremiumCurrency && rew.Amount > 0)
			{
				PremiumCurrency.SetActive(true);
				PremiumCurrencyAmount.text = rew.Amount.ToString("N0");
			}
			else if(rew.Type == RewardType.Energy && rew.Amount > 0)
			{
				Energy.SetActive(true);
				EnergyAmount.text = rew.Amount.ToString("N0");
			}
		}
	}
}
