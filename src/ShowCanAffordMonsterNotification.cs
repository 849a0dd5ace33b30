/*
 * Turns a notification on when the token balance covers the second monster's cost from remote
 * config, checking again on enable and on every token change. The subscription lasts from Awake to
 * OnDestroy, so Refresh also runs while the component is disabled.
 */
using UnityEngine;
using Profile;

public class ShowCanAffordMonsterNotification : MonoBehaviour
{
    public GameObject Notification;

    void Awake()
    {
        PlayerProfile.Tokens.OnCurrencyChangedEvent += OnCurrencyChanged;
    }

    void OnDestroy()
    {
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
        var prizeTable = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame;
        var tokens = PlayerProfile.Tokens;

        if (tokens.CanAfford((int)prizeTable.Monster_SecondMonsterCost))
        {
            Notification.SetActive(true);
        }
        else
        {
            Notification.SetActive(false);
        }
    }
}
