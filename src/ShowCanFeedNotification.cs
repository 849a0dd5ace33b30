/*
 * Shows a notification while either the attack or the defense card collection holds at least one
 * inventory card. It refreshes on enable and whenever either collection reports an update, with
 * handlers attached from Awake to OnDestroy.
 */
using UnityEngine;
using Profile;

public class ShowCanFeedNotification : MonoBehaviour
{
    public GameObject Notification;

    void Awake()
    {
        PlayerProfile.AttackCards.OnCardsUpdated += OnCardsUpdated;
        PlayerProfile.DefenseCards.OnCardsUpdated += OnCardsUpdated;
    }

    void OnDestroy()
    {
        PlayerProfile.AttackCards.OnCardsUpdated -= OnCardsUpdated;
        PlayerProfile.DefenseCards.OnCardsUpdated -= OnCardsUpdated;
    }

    void OnEnable()
    {
        Refresh();
    }

    void OnCardsUpdated()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (PlayerProfile.AttackCards.Inventory.Count > 0 ||
            PlayerProfile.DefenseCards.Inventory.Count > 0)
        {
            Notification.SetActive(true);
        }
        else
        {
            Notification.SetActive(false);
        }
    }
}
