/*
 * Shows a notification object whenever the player can afford at least one gacha purchase: a basic
 * card or pack with tokens, or a premium card or pack with premium currency. It subscribes to both
 * balances in Awake and re-evaluates on every change and every enable.
 */
using UnityEngine;
using Profile;

public class ShowCanAffordCardsNotification : MonoBehaviour
{
    public GameObject Notification;

    void Awake()
    {
        PlayerProfile.Currency.OnCurrencyChangedEvent += OnCurrencyChanged;
        PlayerProfile.Tokens.OnCurrencyChangedEvent += OnCurrencyChanged;
    }

    void OnDestroy()
    {
        PlayerProfile.Currency.OnCurrencyChangedEvent -= OnCurrencyChanged;
        PlayerProfile.Tokens.OnCurrencyChangedEvent -= OnCurrencyChanged;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnCurrencyChanged(int amount)
    {
        Refresh();
    }

    public void Refresh()
    {
        // Costs come from the remote game config and are cast to int before each affordability
        // check.
        var prizeTable = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        var premiumCurrency = PlayerProfile.Currency;
        var tokens = PlayerProfile.Tokens;

        if (tokens.CanAfford((int)prizeTable.Gacha_BasicCardTokens) ||
            tokens.CanAfford((int)prizeTable.Gacha_BasicPackTokens) ||
            premiumCurrency.CanAfford((int)prizeTable.Gacha_PremiumCardPC) ||
            premiumCurrency.CanAfford((int)prizeTable.Gacha_PremiumPackPC))
        {
            Notification.SetActive(true);
        }
        else
        {
            Notification.SetActive(false);
        }
    }
}
