/*
 * Runs a card store screen with three tabs: default packs, a limited-time (LT) offer and a daily
 * card. It also handles buying from each tab. OnEnable subscribes to LTE message changes and
 * daily-card refreshes, then picks a starting tab from sale and offer state, two static one-shot
 * flags and NUF completion. Refresh then switches the pack nodes and darkened tab overlays to
 * match. A purchase checks online state, spends premium currency or tokens, builds a list of
 * GameReward and hands it to RewardHandler. When the player cannot pay, a ButtonTrigger transition
 * goes to the IAP or insufficient-tokens screen.
 */
using UnityEngine;

using Data;
using Profile;

using System.Collections.Generic;

public class CardStore : MonoBehaviour
{
    public GameObject DefaultPremiumPackNode;
    public GameObject SalePremiumPackNode;
    public GameObject TokenPackNode;
    public GameObject LTPackNode;
    public GameObject DailyPackNode;

    [Header("Tabs")]
    public GameObject TabButtons;
    public GameObject ButtonPacks;
    public GameObject ButtonDaily;
    public GameObject ButtonLTE;
    public GameObject DefaultPackTabDarkened;
    public GameObject LTPackTabDarkened;
    public GameObject DailyPackTabDarkened;

    public GameObject DailyCardNewFlag;

    /// <summary>
    /// One-shot requests read by OnEnable to choose the starting tab, then reset to false there;
    /// Awake also sets ShowDefaultTabOnEnter after a return from results.
    /// </summary>
    public static bool ShowDefaultTabOnEnter { get; set; }
    public static bool ShowLTTabOnEnter { get; set; }

    /// <summary>
    /// Set in Awake when the main menu was entered from results; OnCardStoreClose clears it, so the
    /// upsell check runs only on the first close after that.
    /// </summary>
    private bool m_onCameFromResults = false;
    private ButtonTrigger m_buttonTrigger;

    /// <summary>
    /// Last LT offer state seen by Refresh, compared with the live value to detect the offer
    /// starting or ending.
    /// </summary>
    private bool m_ltOfferVisible = false;
    private bool m_onLTTab = false;
    private bool m_onDailyTab = false;

    /// <summary>
    /// Probability from 0 to 1 that a mixed pack starts with an attack card; the 0.5 default is
    /// replaced from remote config in Awake.
    /// </summary>
    public static float ChanceForAttackCard = 0.5f;
    
    void Awake()
    {
        ChanceForAttackCard = (float) PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Gacha_ChanceForCardStoreAttackCard;
        
        GameObject uiRootObject = GameObject.FindGameObjectWithTag("UIRoot");
        if (uiRootObject != null && uiRootObject.GetComponent<OnEnterMainMenu>().CameFromResults)
        {
            m_onCameFromResults = true;
            ShowDefaultTabOnEnter = true;
        }

        m_buttonTrigger = gameObject.GetComponent<ButtonTrigger>();
    }

    void OnEnable()
    {
        // OnLTEMessagesChanged is a static event, so this subscription must be removed in
        // OnDisable or the disabled store stays referenced and keeps refreshing.
        LTEManager.OnLTEMessagesChanged += Refresh;

        var dailyCardManager = DailyCardManager.Instance;
        dailyCardManager.OnDailyCardRefresh += RefreshNewFlag;
        dailyCardManager.Refresh();

        // The LT tab opens only when an LT offer runs without a card sale, no default-tab request
        // is pending and the NUF is completed.
        m_onLTTab = !LTEManager.Instance.IsCardSaleActive && LTEManager.Instance.IsLTCardOfferActive;
        m_onLTTab &= !ShowDefaultTabOnEnter;
        m_onLTTab &= PlayerProfile.NUF.NUFCompleted;

        // The daily tab needs no sale and no LT offer, no pending tab request, a completed NUF and
        // a buyable daily card. If both flags end false, the default tab shows; for example,
        // ShowLTTabOnEnter with no offer running gives the default tab.
        m_onDailyTab = !LTEManager.Instance.IsCardSaleActive && !LTEManager.Instance.IsLTCardOfferActive;
        m_onDailyTab &= !ShowLTTabOnEnter;
        m_onDailyTab &= !ShowDefaultTabOnEnter;
        m_onDailyTab &= PlayerProfile.NUF.NUFCompleted;
        m_onDailyTab &= dailyCardManager.CanPurchaseCard;

        ShowLTTabOnEnter = false;
        ShowDefaultTabOnEnter = false;

        // Refresh re-derives the tab whenever the live offer state differs from m_ltOfferVisible,
        // so on the first enable with an offer running it can replace the choice made above.
        Refresh();
    }

    void OnDisable()
    {
        var dailyCardManager = DailyCardManager.Instance;
        dailyCardManager.OnDailyCardRefresh -= RefreshNewFlag;

        LTEManager.OnLTEMessagesChanged -= Refresh;
    }

    /// <summary>
    /// Every tab switch sets both flags, so at most one of LT and daily is selected; both false
    /// means the default tab.
    /// </summary>
    public void ShowDefaultPackTab()
    {
        m_onLTTab = false;
        m_onDailyTab = false;
        Refresh();
    }

    public void ShowLTPackTab()
    {
        m_onLTTab = true;
        m_onDailyTab = false;
        Refresh();
    }

    public void ShowDailyPackTab()
    {
        m_onLTTab = false;
        m_onDailyTab = true;
        Refresh();
    }

    public void OnCardStoreClose()
    {
        // The upsell needs a completed NUF, the UpsellFacebook NUF event, a return from results,
        // the session flag and no Facebook login.
        bool shouldBringUpUpsell = PlayerProfile.NUF.NUFCompleted && PlayerProfile.NUF.NUFEvents[ProfileNUF.NUFEvent.UpsellFacebook];

        if (m_onCameFromResults && shouldBringUpUpsell)
        {
            bool validToShowFacebookUpSell = PlayerProfile.Session.ShowFacebookUpSell && !PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated;
            if (validToShowFacebookUpSell)
            {
                FacebookUpSellHandler.BringInUpsell(FacebookUpSellHandler.Invoker.User, m_buttonTrigger);
            }
        }

        m_onCameFromResults = false;
    }

    // Buy the card pack specified by (gameObject with UICardPack script)
    public void BuyCardPack(GameObject packObject)
    {
        // If the object has no UICardPack, the null result is ignored by the overload below.
        BuyCardPack(packObject.GetComponent<UICardPack>());
    }

    // Buy the card pack specified by (UICardPack script)
    public void BuyCardPack(UICardPack pack)
    {
        if (pack == null)
            return;

        // The pack's description is looked up in its own library by its pack type.
        BuyCardPack(pack.CardPackLibrary[pack.CardPackType]);
    }

    public void BuyDailyCard()
    {
        // When AlertOnlineRequired reports true, the method returns before anything is spent.
        if (PersistentObjectComponent<OnlineState>.Instance.AlertOnlineRequired())
        {
            return;
        }

        var dailyCardManager = DailyCardManager.Instance;

        // Attempt to buy the daily card
        if (dailyCardManager.CanPurchaseCard)
        {
            // The token cost is cast to int for Spend; if Spend fails, the purchase flag,
            // analytics and reward are all skipped.
            if (PlayerProfile.Tokens.Spend((int)dailyCardManager.CurrentTokenCost))
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Spend");
                PlayerProfile.Session.DailyCard.Purchased = true;
                AnalyticsManager.OnDailyCardPurchase(dailyCardManager.DisplayCard, (int)dailyCardManager.CurrentTokenCost);
            }
            else
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Not Affordable");
                CantAffordTokens();
                return; // Can't afford the daily card
            }

            // Add the daily pack reward
            List<GameReward> lastCardRewards = new List<GameReward>();
            lastCardRewards.Add(new GameReward(dailyCardManager.DisplayCard));

            PersistentObjectComponent<RewardHandler>.Instance.AddRewards(lastCardRewards);
            
            // Force a refresh
            dailyCardManager.Refresh();
        }
    }

    // Buy the card pack with the specified description
    void BuyCardPack(CardPackDescription packDesc)
    {
        // Same online check as the daily card; on failure no currency is spent.
        if (PersistentObjectComponent<OnlineState>.Instance.AlertOnlineRequired())
        {
            return;
        }

        // Spend the pack cost
        if (packDesc.IsPremiumCost)
        {
            // Analytics receives the premium cost in its fourth argument with zero tokens; the
            // token branch below swaps the two.
            if (PlayerProfile.Currency.Spend(packDesc.CostAmount))
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Spend");
                AnalyticsManager.OnCardPackPurchase(packDesc.PackName, packDesc.NumCardsRewarded, 0, packDesc.CostAmount);
            }
            else
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Not Affordable");
                // An unaffordable premium pack also logs an IAP store entry, named after the pack
                // plus "Cost", before the IAP screen opens.
                AnalyticsManager.OnIAPStoreEnter(packDesc.PackName + "Cost");
                CantAffordPremiumCurrency();
                return; // Can't afford the pack cost
            }
        }
        else
        {
            if (PlayerProfile.Tokens.Spend(packDesc.CostAmount))
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Spend");
                AnalyticsManager.OnCardPackPurchase(packDesc.PackName, packDesc.NumCardsRewarded, packDesc.CostAmount, 0);
            }
            else
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Not Affordable");
                CantAffordTokens();
                return; // Can't afford the pack cost
            }
        }

        // Add the pack contents to the player's profile.
        List<GameReward> lastCardRewards = new List<GameReward>();

        // Use the new user flow cards if there are any.
        if (!NUFCardPacks.GetCards(lastCardRewards))
        {
            // Generate the pack
            CardPack pack = Database.Instance.GetData<GachaChanceData>().GetRandomCardPack(packDesc.PackType);

            bool isAttackCard = false;
            // Flip the type around if the pack is a both
            bool isBoth = false;

            // Random cards are drawn only when NUFCardPacks.GetCards reports false. MonsterPack
            // gives all attack cards and CityPack all defense cards; any other type is mixed.
            switch (packDesc.PackType)
            {
                case CardPackType.MonsterPack:
                    isAttackCard = true;
                    break;
                case CardPackType.CityPack:
                    isAttackCard = false;
                    break;
                default:
                    // For example, with a chance of 0.5 a roll of 0.3 starts with an attack card;
                    // a chance of 1.0 always starts with attack.
                    isAttackCard = UnityEngine.Random.Range(0.0f, 1.0f) <= ChanceForAttackCard; // Configured chance to start with an attack card
                    isBoth = true;
                    break;
            }

            AttackCardData attackCardData = Database.Instance.GetData<AttackCardData>();
            DefenseCardData defenseCardData = Database.Instance.GetData<DefenseCardData>();
            // Alternation carries across rarities in key order. A mixed pack with 2 of one rarity
            // then 1 of another, starting with attack, yields attack and defense, then attack.
            foreach (CardRarity rarity in pack.NumCards.Keys)
            {
                for (int i = 0; i < pack.NumCards[rarity]; ++i)
                {
                    // Get a random card
                    int cardId = isAttackCard ? attackCardData.GetRandomCardID(rarity) : defenseCardData.GetRandomCardID(rarity);
                    lastCardRewards.Add(new GameReward(isAttackCard, cardId));

                    AnalyticsManager.OnCardGatchad(isAttackCard, rarity, cardId);
                    
                    // Alternate type
                    if (isBoth)
                    {
                        isAttackCard = !isAttackCard;
                    }
                }
            }
        }

        // Both lines run for NUF cards and random cards alike.
        CardRevealAnimationController.SetCardPack(packDesc);
        PersistentObjectComponent<RewardHandler>.Instance.AddRewards(lastCardRewards);
    }

    void Refresh()
    {
        var isCardSaleActive = LTEManager.Instance.IsCardSaleActive;
        var isLTCardOfferActive = LTEManager.Instance.IsLTCardOfferActive;

        TabButtons.SetActive(true);
        ButtonLTE.SetActive(isLTCardOfferActive);

        // When the offer appears, the LT tab opens; when it ends, the daily tab opens even if the
        // daily card cannot be bought.
        if (isLTCardOfferActive != m_ltOfferVisible)
        {
            m_ltOfferVisible = isLTCardOfferActive;
            m_onLTTab = m_ltOfferVisible;
            m_onDailyTab = !m_ltOfferVisible;
        }
        
        // The default tab shows the sale premium pack in place of the normal one during a card
        // sale; the token pack shows in both cases.
        DefaultPremiumPackNode.SetActive(!isCardSaleActive && !m_onLTTab && !m_onDailyTab);
        SalePremiumPackNode.SetActive(isCardSaleActive && !m_onLTTab && !m_onDailyTab);
        TokenPackNode.SetActive(!m_onLTTab && !m_onDailyTab);
        LTPackNode.SetActive(m_onLTTab);
        DailyPackNode.SetActive(m_onDailyTab);
        LTPackTabDarkened.SetActive(!m_onLTTab);
        DailyPackTabDarkened.SetActive(!m_onDailyTab);
        DefaultPackTabDarkened.SetActive(m_onLTTab || m_onDailyTab);
        
        RefreshNewFlag();
    }

    void RefreshNewFlag()
    {
        // The new flag tracks only whether the daily card can be bought, whatever tab is open.
        DailyCardNewFlag.SetActive(DailyCardManager.Instance.CanPurchaseCard);
    }

    void CantAffordPremiumCurrency()
    {
        m_buttonTrigger.SetTrigger("iap.enter");
    }

    void CantAffordTokens()
    {
        m_buttonTrigger.SetTrigger("insufficient_tokens.enter");
    }
}
