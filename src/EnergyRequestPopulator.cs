/*
 * Keeps a friend-request UI element filled with the friend that the sibling EnergyStore picks, and
 * sends energy requests to that friend. The element is repopulated when the component is enabled,
 * when the store refreshes, and after each Facebook friend fetch. That fetch runs once at Awake
 * and again whenever the UserService reports updated friends. Sending a request pushes a message
 * to the friend, grants the player energy locally, stamps the request time for that friend, and
 * then refreshes the store.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using MelriLor.Social;

public class EnergyRequestPopulator : MonoBehaviour
{
    public GameObject LoadingSpinner;
    public Text FriendName;

    [SerializeField]
	private UIEnergyRequestFriend m_energyRequestFriend;

    private UserService m_userService;
    private EnergyStore m_energyStore;

    private Data.StringTableData m_stringTableData;
    
    void Awake()
    {
        m_userService = CoreObjectManager.ServiceManager.GetService<UserService>();
        // EnergyStore must be on the same GameObject, or the subscription below fails on a null
        // reference.
        m_energyStore = GetComponent<EnergyStore>();

        m_stringTableData = Data.Database.Instance.GetData<Data.StringTableData>();

        m_energyStore.OnRefreshState += OnEnergyStoreRefreshed;


        // We want to get the updated friend list when the UserService has completed to update it
        m_userService.FriendsUpdated += OnUserFriendsUpdated;

        // The callback's result is ignored; the friend shown comes from the store, not from this
        // response.
        FacebookManager.Instance.RequestFriends((r) =>
        {
            this.PopulateFriend();
        });
    }

    /// <summary>
    /// The passed list is unused; Facebook friends are fetched again before repopulating.
    /// </summary>
    private void OnUserFriendsUpdated(List<User> friends)
    {
        FacebookManager.Instance.RequestFriends((r) =>
        {
            this.PopulateFriend();
        });
    }

    void OnEnergyStoreRefreshed()
    {
        this.PopulateFriend();
    }

    public void OnEnable()
    {
        this.PopulateFriend();
    }

    void OnDestroy()
    {
        // Both handlers are removed here so the long-lived service and store stop calling into a
        // destroyed component.
        m_energyStore.OnRefreshState -= OnEnergyStoreRefreshed;
        m_userService.FriendsUpdated -= OnUserFriendsUpdated;
    }

    public void ShowLoadingSpinner()
    {
        LoadingSpinner.SetActive(true);
        // The state name must exist in the spinner's Animator controller.
        LoadingSpinner.GetComponent<Animator>().Play("loading_wheel_anim");
    }

    public void HideLoadingSpinner()
    {
        LoadingSpinner.GetComponent<Animator>().StopPlayback();
        LoadingSpinner.SetActive(false);
    }

    public void PopulateFriend()
    {
        m_energyRequestFriend.Populate(m_energyStore.GetRequestFriend());
    }

    public void SendEnergyRequest()
    {
        TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
        // Without a populated friend, nothing is sent, granted or recorded.
        if (m_energyRequestFriend != null && m_energyRequestFriend.FriendUser != null)
        {
            // We want to send a message to the person we just asked for energy so they got a push notification
            Dictionary<string, object> sendData = new Dictionary<string, object>();

            string playerName = m_userService.CurrentUser.Name;
            // An empty display name falls back to the profile alias, so the notification still
            // names the sender.
            if (playerName == string.Empty)
            {
                playerName = Profile.PlayerProfile.PCubed.Alias;
            }


            sendData["Name"] = playerName;
            sendData["ID"] = m_userService.CurrentUser.PCubedID;

            string translatedTitle = m_stringTableData.Translate("ID_ENERGY_REWARD_NOTIFICATION_TITLE");
            string translatedMessage = m_stringTableData.TranslateWithParameter("ID_ENERGY_REWARD_NOTIFICATION_MESSAGE", playerName);

            PersistentObjectComponent<PCubedMessageSender>.Instance.SendUserMessageWithPush(
                m_energyRequestFriend.FriendUser.PCubedID,
                Inbox.PCubedMessageType.PCubedEnergyReward,
                sendData,
                translatedTitle,
                translatedMessage,
                null,
                MessageSent);

            int giveEnergyAmount = (int)PersistentObjectComponent<RemoteConfigManager>
                .Instance.ConfigGame.Energy_Friend_Request;

            // Energy is granted right away, without waiting for MessageSent; a failed send is only
            // logged.
            Profile.PlayerProfile.Energy.Increase(giveEnergyAmount, false);

            // Keyed by the friend's ID as a string, so a new request overwrites that friend's
            // earlier timestamp.
            Profile.PlayerProfile.Energy.FriendEnergyRequestTimes[
                m_energyRequestFriend.FriendUser.PCubedID.ToString()] = timeService.ComputedCurrentServerTimeRaw;

            m_energyStore.RefreshState();
        }
    }

    /// <summary>
    /// The second argument is not used.
    /// </summary>
    public void MessageSent(bool success, long unknown)
    {
        if (!success)
        {
            ErrorTypes.LogError(ErrorType.UserMessageSendFailure);
        }
    }
    
}
