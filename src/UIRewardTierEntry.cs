using Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the prize list. It picks one of three layouts (big cards, gacha chances, currency
/// only) and fills it from a RewardTier.
/// </summary>
public class UIRewardTierEntry : MonoBehaviour
{
    [System.Serializable]
    public struct RewardGameObjects
    {
        public GameObject Root;

        public GameObject CurrentTier;
        public Image PrizeTierImage;

        public Text Tier;
        public Text Ranks;

        //Rewards which are guaranteed
        public GameObject BigCard1;
        public GameObject BigCard2;

        //Under the sparkles
        public GameObject ChanceOfDiamond;
        public GameObject ChanceOfGold;
        public GameObject ChanceOfSilver;
        public GameObject ChanceOfBronze;

        //Cardpack translations
        public Text CardText;
        public Text ChanceText;

        public Text TokensAmount;
        public Text PremiumCurrencyAmount;
        public Text EnergyAmount;
    }

    public enum RewardListType
    {
        AllRewards,
        GachaRewards,
        OnlyCurrency
    }

    [System.Serializable]
    public struct RewardListGameObjects
    {
        public RewardListType RewardListType;
        public RewardGameObjects GameObjects;
    }

    public GameObject AttackCardTemplate;
    public GameObject DefenseCardTemplate;

    public RewardListGameObjects[] RewardObjects;
    private System.Collections.Generic.Dictionary<RewardListType, RewardGameObjects> m_rewardObjects;
    private System.Collections.Generic.List<GameObject> m_cardUIs = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// The lookup is built once per instance. A duplicate RewardListType in RewardObjects
    /// overwrites the earlier one, and a missing type makes Populate throw.
    /// </summary>
    private void Initialise()
    {
        if (m_rewardObjects == null)
        {
            m_rewardObjects = new System.Collections.Generic.Dictionary<RewardListType, RewardGameObjects>();

            foreach (RewardListGameObjects rewardObject in RewardObjects)
            {
                m_rewardObjects[rewardObject.RewardListType] = rewardObject.GameObjects;
            }
        }
    }

    public void Populate(int tierNumber, RewardTier rewardTier)
    {
        Initialise();

        //work out the types of reward, which should be shown
        int numGachaCards = rewardTier.GameRewardPack.GachaRewards.Count;
        int numTokens = 0;
        int numPremiumCurrency = 0;
        int numEnergy = 0;

        // For each currency type only the last positive amount is kept; amounts are not summed.
        foreach (GameReward reward in rewardTier.GameRewardPack.GameRewards)
        {
            if (reward.Type == RewardType.Tokens && reward.Amount > 0)
            {
                numTokens = reward.Amount;
            }
            else if (reward.Type == RewardType.PremiumCurrency && reward.Amount > 0)
            {
                numPremiumCurrency = reward.Amount;
            }
            else if (reward.Type == RewardType.Energy && reward.Amount > 0)
            {
                numEnergy = reward.Amount;
            }
        }

        System.Collections.Generic.List<GameReward> bestAttackCards = rewardTier.GetBestXCards(2);

        // Big cards take priority, then gacha cards; only a pack with neither falls back to the
        // currency-only layout.
        var rewardTypeToShow = RewardListType.AllRewards;

        if (bestAttackCards.Count > 0)
        {
            //if we have any big cards, then we should show them in the general template
            rewardTypeToShow = RewardListType.AllRewards;
        }
        else if (numGachaCards > 0)
        {
            //if we have no big cards but we do have gacha cards
            rewardTypeToShow = RewardListType.GachaRewards;
        }
        else
        {
            //if we don't have any gacha cards or big cards
            rewardTypeToShow = RewardListType.OnlyCurrency;
        }

        //show and populate our reward (big cards etc.)
        RewardGameObjects gameObjects = m_rewardObjects[rewardTypeToShow];

        gameObjects.Root.SetActive(true);

        gameObjects.Tier.text = (tierNumber + 1).ToString("N0");
        gameObjects.Ranks.text = rewardTier.GetRanksString();

        gameObjects.PrizeTierImage.sprite = PrizeTierTextures.Instance.GetPrizeTierTexture(tierNumber);

        // Both sides are made 1-based before comparing, and the row is only highlighted while the
        // player is registered in the current leaderboard.
        int playerTier = RewardTierManager.Instance.GetRewardTierNumber(LeaderboardsCache.Instance.LatestUserScore.Rank) + 1;
        bool isCurrentTier = OnlineState.Instance.IsRegisteredInCurrentLeaderboard() && playerTier == tierNumber + 1;
        gameObjects.CurrentTier.SetActive(isCurrentTier);

        if (numGachaCards > 0)
        {
            StringTableData stringTable = Database.Instance.GetData<StringTableData>();
            //translate card text and chance text depending upon number of cards
            if (gameObjects.CardText != null)
            {
                // The key is chosen by the gacha reward count, but the number shown is
                // NumberOfChanceCards.
                gameObjects.CardText.text = stringTable.TranslateWithParameter(
                    numGachaCards > 1 ? "ID_PRIZELIST_MULTI_CARD" : "ID_PRIZELIST_SINGLE_CARD",
                    System.Convert.ToString(rewardTier.GameRewardPack.NumberOfChanceCards));
            }
            if (gameObjects.ChanceText != null)
            {
                gameObjects.ChanceText.text = stringTable.Translate("ID_PRIZELIST_CHANCEOF");
            }

            //work out which of the lower tier cards and sparkles should be setactive here...
            SetRandomCardUI(gameObjects.ChanceOfBronze, rewardTier.GameRewardPack.ChanceOfBronze);
            SetRandomCardUI(gameObjects.ChanceOfSilver, rewardTier.GameRewardPack.ChanceOfSilver);
            SetRandomCardUI(gameObjects.ChanceOfGold, rewardTier.GameRewardPack.ChanceOfGold);
            SetRandomCardUI(gameObjects.ChanceOfDiamond, rewardTier.GameRewardPack.ChanceOfDiamond);
        }

        foreach (GameObject oldCardUI in m_cardUIs)
        {
            if (oldCardUI != null)
            {
                Destroy(oldCardUI);
            }
        }
        m_cardUIs.Clear();

        // At most two cards come back from GetBestXCards(2), so index 0 goes to BigCard1 and any
        // other to BigCard2.
        for (int i = 0; i < bestAttackCards.Count; i++)
        {
            GameObject cardUI = CardUtilities.CreateCardUIFromReward(bestAttackCards[i], AttackCardTemplate, DefenseCardTemplate);
            cardUI.transform.SetParent(i == 0 ? gameObjects.BigCard1.transform : gameObjects.BigCard2.transform, false);
            m_cardUIs.Add(cardUI);
        }

        //Disable the second card if there is only 1 card to show
        if (bestAttackCards.Count > 0)
        {
            // BigCard2 is shown again when a reused row has two cards.
            gameObjects.BigCard2.SetActive(bestAttackCards.Count > 1);
        }

        SetCurrency(gameObjects.TokensAmount, numTokens);
        SetCurrency(gameObjects.PremiumCurrencyAmount, numPremiumCurrency);
        SetCurrency(gameObjects.EnergyAmount, numEnergy);
    }

    private void SetRandomCardUI(GameObject rarityIcon, bool isChanceOf)
    {
        // NOTE: We need to show this even if 0 chance
        // so it's reset when repurposed from object pool
        rarityIcon.SetActive(isChanceOf);
    }

    private void SetCurrency(Text currencyText, int amount)
    {
        // A zero amount hides the whole parent panel, while a non-zero amount sets text and
        // reactivates a panel hidden earlier.
        if (amount == 0)
        {
            //the parent is the panel so we set that inactive as well
            currencyText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Shown with a plus sign and grouping, for example "+1,500".
            currencyText.transform.parent.gameObject.SetActive(true);
            currencyText.text = "+" + amount.ToString("N0");
        }
    }
}
