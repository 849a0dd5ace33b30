/*
 * Shows an unread message counter from the inbox manager, updating on enable when the manager
 * exists and whenever messages are ready. With no unread messages the visuals are hidden.
 * Otherwise the label shows the count, capped as "9+" above 9, and the visuals are shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowUnreadMessageCounter : MonoBehaviour
{
    public Text NumUnreadText;
    public GameObject Visuals;

    void OnEnable()
    {
        PersistentObjectComponent<InboxManager>.Instance.OnMessagesReady += UpdateUnread;

        if (PersistentObjectComponent<InboxManager>.Exists())
        {
            UpdateUnread();
        }
    }

    void OnDisable()
    {
        if (PersistentObjectComponent<InboxManager>.Exists())
        {
            PersistentObjectComponent<InboxManager>.Instance.OnMessagesReady -= UpdateUnread;
        }
    }

    public void UpdateUnread()
    {
        int numUnread = PersistentObjectComponent<InboxManager>.Instance.NumUnreadMessages();

        if (numUnread == 0)
        {
            // The label and the visuals are each null-checked, so either may be left unassigned.
            if (Visuals != null)
                Visuals.SetActive(false);
            return;
        }

        var text = numUnread.ToString();

        if (numUnread > 9)
            text = "9+";
        else if (numUnread == 0)
            text = string.Empty;

        if (NumUnreadText != null)
            NumUnreadText.text = text;

        if (Visuals != null)
            Visuals.SetActive(true);
    }
}
