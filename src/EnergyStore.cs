/*
 * Drives the energy store panel, which lets the player buy energy with currency and, once signed
 * in to Facebook with the friends permission, ask a friend for energy. RefreshState rebuilds the
 * list of friends who are not under a recent request block, picks one of three store states and
 * switches the panel's objects to match. It runs on enable, when the permission check returns,
 * when the friend list changes and when the countdown in Update reaches zero. A separate energy
 * handler greys out the buy buttons whenever a purchase would pass the configured maximum.
 */
using Data;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnergyStore : MonoBehaviour
{
    public GameObject TopBoxBorderPurple;
    public GameObject TopBoxBorderYellow;
    public GameObject TopBoxGetButton;
    public GameObject TopBoxGetButtonCTA;
    public GameObject BottomBoxBorderPurple;
    public GameObject BottomBoxBorderYellow;
    public GameObject BottomBoxTextSlash;
    public GameObject BottomBoxTextSlashFriend;
    public GameObject BottomBoxInviteButton;
    public GameObject BottomBoxConnectButton;
    public GameObject BottomBoxGoButtonCTA;
    public GameObject BottomBoxTimer;
    public GameObject BottomBoxFriendPortrait;

    public Text EnergyAmountGained;
    public Text EnergyPCCost;
    public Text Timer;

    /// <summary>
    /// Invoked at the end of every RefreshState, after the panel objects have been switched, so
    /// listeners see the new layout.
    /// </summary>
    public Action OnRefreshState;

    private UserService m_userService;
    private TimeService m_timeService;

    public enum StoreState
    {
        SignedInFriendsAvailable,
        SignedInNoFriendsAvailable,
        NotSignedIn
    }
    private StoreState m_state = StoreState.NotSignedIn;

    /// <summary>
    /// Friends who can be asked for energy right now; cleared and rebuilt on each refresh, and its
    /// count decides between the two signed-in states.
    /// </summary>
    private List<User> m_validFriends = new List<User>();
    /// <summary>
    /// Epoch timestamp of a stored friend request that Update counts down from; zero means no
    /// countdown is running.
    /// </summary>
    private long m_timerCountdown = 0;
    /// <summary>
    /// Cached result of the energy cap check, so BuyEnergy does nothing when a purchase would
    /// overflow the maximum.
    /// </summary>
    private bool m_canBuyEnergy = false;
    private ButtonTrigger m_buttonTrigger;

    /// <summary>
    /// When false, stored request times are ignored: every friend counts as available and no entry
    /// is ever removed.
    /// </summary>
    [SerializeField]
    private bool m_enableRequestTimeBlock = true;

    void Awake()
    {
        m_buttonTrigger = GetComponent<ButtonTrigger>();
        m_userService = CoreObjectManager.ServiceManager.GetService<UserService>();
        m_timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
        // This subscription lasts from Awake to OnDestroy, so friend updates refresh the state
        // even while the object is disabled.
        m_userService.FriendsUpdated += OnUserFriendsUpdated;
    }

    void OnDestroy()
    {
        m_userService.FriendsUpdated -= OnUserFriendsUpdated;
    }

    private void OnPlayerEnergyUpdated(int currentAmount)
    {
        var maxAmount = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_MaxAllowed;
        var amountGained = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_StoreAmountGained;
        // The passed amount is not used; the profile is read directly. Example: maximum 100 and
        // gain 20 at current 85 gives 105, so buying is blocked and the buttons are greyed out; at
        // 80 the sum is exactly 100 and is allowed.
        m_canBuyEnergy = (Profile.PlayerProfile.Energy.Current + amountGained) <= maxAmount;
        EnableGetEnergyButtons(m_canBuyEnergy);
    }

    private void OnUserFriendsUpdated(List<User> friends)
    {
        RefreshState();
    }

    public void OnEnable()
    {
        Profile.PlayerProfile.Energy.OnEnergyChangedEvent += OnPlayerEnergyUpdated;
        // Runs the handler once at once so the buttons match the current energy before any change
        // event arrives.
        OnPlayerEnergyUpdated(Profile.PlayerProfile.Energy.Current);

        // RefreshState runs now with whatever permissions are known, and again when the check
        // returns, which may be after a permission prompt.
        FacebookLogin.CheckPermissions((bool success) =>
        {
            RefreshState();
        });

        RefreshState();

        if (EnergyAmountGained != null)
        {
            EnergyAmountGained.text = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_StoreAmountGained.ToString("N0");
        }

        if (EnergyPCCost != null)
        {
            EnergyPCCost.text = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_StorePCCost.ToString("N0");
        }
    }

    private void OnDisable()
    {
        Profile.PlayerProfile.Energy.OnEnergyChangedEvent -= OnPlayerEnergyUpdated;
    }

    public void RefreshState()
    {
        UpdateAvailableFriends();
        UpdateNewExpiration();
        if (m_validFriends.Count > 0)
        {
            m_state = StoreState.SignedInFriendsAvailable;
        }
        else
        {
            m_state = StoreState.SignedInNoFriendsAvailable;
        }

        // Sign-in and the friends permission override the friend count: without both, the store
        // shows the not-signed-in layout whatever friends are cached.
        if (!PersistentObjectComponent<MCTPCubedManager>.Instance.FacebookAuthenticated || !FacebookLogin.HasRequiredPermissions)
        {
            m_state = StoreState.NotSignedIn;
        }
        EnableState(m_state);
        if (OnRefreshState != null)
        {
            OnRefreshState();
        }
    }

    private void EnableState(StoreState state)
    {
        switch (state)
        {
            case StoreState.NotSignedIn:
                {
                    TopBoxBorderPurple.SetActive(false);
                    TopBoxBorderYellow.SetActive(true);
                    TopBoxGetButton.SetActive(false);
                    TopBoxGetButtonCTA.SetActive(true);

                    BottomBoxBorderPurple.SetActive(true);
                    BottomBoxBorderYellow.SetActive(false);
                    BottomBoxTextSlash.SetActive(true);
                    BottomBoxTextSlashFriend.SetActive(false);
                    BottomBoxInviteButton.SetActive(true);
                    BottomBoxConnectButton.SetActive(true);
                    BottomBoxGoButtonCTA.SetActive(false);
                    BottomBoxTimer.SetActive(false);
                    BottomBoxFriendPortrait.SetActive(false);

                    break;
                }
            case StoreState.SignedInFriendsAvailable:
                {
                    TopBoxBorderPurple.SetActive(true);
                    TopBoxBorderYellow.SetActive(false);
                    TopBoxGetButton.SetActive(true);
                    TopBoxGetButtonCTA.SetActive(false);

                    BottomBoxBorderPurple.SetActive(false);
                    BottomBoxBorderYellow.SetActive(true);
                    BottomBoxTextSlash.SetActive(false);
                    BottomBoxTextSlashFriend.SetActive(true);
                    BottomBoxInviteButton.SetActive(false);
                    BottomBoxConnectButton.SetActive(false);
                    BottomBoxGoButtonCTA.SetActive(true);
                    BottomBoxFriendPortrait.SetActive(true);
                    BottomBoxTimer.SetActive(false);

                    break;
                }
            case StoreState.SignedInNoFriendsAvailable:
                {
                    TopBoxBorderPurple.SetActive(false);
                    TopBoxBorderYellow.SetActive(true);
                    TopBoxGetButton.SetActive(false);
                    TopBoxGetButtonCTA.SetActive(true);

                    BottomBoxBorderPurple.SetActive(true);
                    BottomBoxBorderYellow.SetActive(false);
                    BottomBoxTextSlash.SetActive(true);
                    BottomBoxTextSlashFriend.SetActive(false);
                    BottomBoxInviteButton.SetActive(true);
                    BottomBoxConnectButton.SetActive(false);
                    BottomBoxGoButtonCTA.SetActive(false);
                    BottomBoxFriendPortrait.SetActive(false);
                    // This state is only chosen when no friend is valid, so the countdown shows
                    // exactly when the user has friends but all of them are blocked by recent
                    // requests.
                    if ((m_validFriends.Count <= 0) && m_userService.CurrentUserFriends.Count > 0)
                    {
                        BottomBoxTimer.SetActive(true);
                    }
                    else
                    {
                        BottomBoxTimer.SetActive(false);
                    }
                    break;
                }
            default:
                break;
        }
    }

    private void EnableGetEnergyButtons(bool enable)
    {
        // BuyEnergy checks m_canBuyEnergy again on its own.
        TopBoxGetButton.GetComponent<ButtonGreyOut>().GreyOutOn = !enable;
        TopBoxGetButtonCTA.GetComponent<ButtonGreyOut>().GreyOutOn = !enable;
    }

    /// <summary>
    /// Returns the last friend in the valid list, or null when none is available; the list is the
    /// one built by the latest RefreshState.
    /// </summary>
    public User GetRequestFriend()
    {
        if (m_validFriends.Count > 0)
        {
            return m_validFriends[m_validFriends.Count - 1];
        }
        return null;
    }

    private void UpdateNewExpiration()
    {
        // Takes the first value in the dictionary's enumeration as the countdown start; with no
        // entries, the previous countdown value stays as it was.
        if (Profile.PlayerProfile.Energy.FriendEnergyRequestTimes.Keys.Count > 0)
        {
            long[] times = new long[Profile.PlayerProfile.Energy.FriendEnergyRequestTimes.Count];
            Profile.PlayerProfile.Energy.FriendEnergyRequestTimes.Values.CopyTo(times, 0);
            m_timerCountdown = times[0];
        }
    }

    void Update()
    {
        // Counts only while a timestamp is set and the Timer text is active and enabled.
        if (m_timerCountdown > 0 && Timer.IsActive())
        {
            var elapsed = m_timeService.ComputedCurrentServerTime - Helpers.EpochTimeToUTCTime(m_timerCountdown);
            // Remaining seconds are the configured limit minus the time since the request, floored
            // at zero. Example: a limit of 3600 and a request 3000 s ago shows 600. At zero the
            // countdown is cleared and the store refreshes to recheck the blocks.
            var converted = Mathf.Max(0, (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Friend_Request_Time_Limit - (int)elapsed.TotalSeconds);
            Timer.text = Utilities.FormatExpiryTime(converted, false);
            if (converted <= 0)
            {
                m_timerCountdown = 0;
                RefreshState();
            }
        }
    }

    /// <summary>
    /// Rebuilds m_validFriends in friend-list order. A friend with a stored request time is skipped
    /// while the seconds since it are at or under the limit, with negative spans counted as zero.
    /// Once past the limit, the entry is deleted from the profile and the friend is added. Example:
    /// a limit of 86400 and a request 90000 s ago removes the entry and lists the friend.
    /// </summary>
    private void UpdateAvailableFriends()
    {
        m_validFriends.Clear();
        for (int c = 0; c < m_userService.CurrentUserFriends.Count; ++c)
        {
            var availableFriend = m_userService.CurrentUserFriends[c];

            long time;
            if (Profile.PlayerProfile.Energy.FriendEnergyRequestTimes.TryGetValue(availableFriend.PCubedID.ToString(), out time) && m_enableRequestTimeBlock)
            {
                var elapsed = m_timeService.ComputedCurrentServerTime - Helpers.EpochTimeToUTCTime(time);
                var converted = Mathf.Max(0, (int)elapsed.TotalSeconds);
                if (converted <= (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Friend_Request_Time_Limit)
                {
                    continue;
                }
                else
                {
                    Profile.PlayerProfile.Energy.FriendEnergyRequestTimes.Remove(availableFriend.PCubedID.ToString());
                }
            }

            m_validFriends.Add(availableFriend);
        }
    }

    /// <summary>
    /// Spends the configured currency cost only when the cap check allows it. On success energy
    /// rises, and if that fills it the store exits; on failure the player is sent to the purchase
    /// store. When m_canBuyEnergy is false nothing happens.
    /// </summary>
    public void BuyEnergy()
    {
        var amountGained = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_StoreAmountGained;
        var pcCost = (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_StorePCCost;

        if (m_canBuyEnergy)
        {
            if (Profile.PlayerProfile.Currency.Spend(pcCost))
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Spend");
                Profile.PlayerProfile.Energy.Increase(amountGained, false);

                // Analytics for money sink
                AnalyticsManager.OnEnergyPurchase(amountGained, pcCost);

                if (Profile.PlayerProfile.Energy.IsFull)
                {
                    gameObject.GetComponent<ButtonTrigger>().SetTrigger("energystore.exit_screen");
                }
            }
            else
            {
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("GlobalAudio:SFX/UI/General/Currency Not Affordable");
                // Analytics for store entry
                AnalyticsManager.OnIAPStoreEnter("EnergyPurchaseCost");

                m_buttonTrigger.SetTrigger("iap.enter");
            }
        }
    }

    public void InviteFriends()
    {
        FacebookLogin.OpenInviteFriends();
    }

    public void ConnectToFacebook()
    {
        FacebookUpSellHandler.BringInUpsell(FacebookUpSellHandler.Invoker.User, m_buttonTrigger);
    }
}
