/*
 * Chooses a daily card from remote config by counting whole days of server time since an anchor
 * date, or whole hours in test mode, and wrapping around the card list. Refresh computes today's
 * and tomorrow's indices, DetermineActiveDailyCard reconciles them with the player's saved day
 * index and purchased flag, and OnDailyCardRefresh listeners are then notified. Update polls the
 * time left until server midnight, or the next full hour in test mode, and at zero clears the
 * saved state and refreshes. Once today's card is bought, tomorrow's card is displayed but cannot
 * be purchased.
 */
using UnityEngine;
using Data;
using MelriLor.PCubed.Services;

public class DailyCardManager : PersistentObjectComponent<DailyCardManager>
{
    /// <summary>
    /// Length of a normal cycle in days and of a test cycle in hours; CalculateTimeRemaining counts
    /// down to the end of each.
    /// </summary>
    readonly double DaysBetweenReset = 1.0;
    readonly double HoursBetweenTestRest = 1.0;

    TimeService m_timeService;
    DailyCardResource m_dailyCardResource;

    DailyCardResource.DailyCardInfo m_displayCardData;

    DailyCardResource.DailyCardInfo m_currentDailyCard;
    DailyCardResource.DailyCardInfo m_nextDailyCard;

    Timeout m_testTimer;
    public Card DisplayCard { get; private set; }

    public System.Action OnDailyCardRefresh { get; set; }

    public ObfuscatedInt CurrentTokenCost
    {
        get { return m_displayCardData.TokenCost; }
    }

    public bool CanPurchaseCard
    {
        get
        {
            // Once bought, the Purchased flag and the switch to tomorrow's card both block another
            // purchase until the day rolls over.
            return m_displayCardData == m_currentDailyCard && !Profile.PlayerProfile.Session.DailyCard.Purchased;
        }
    }

    public ObfuscatedBool TestEnabled { get; set; }

    void Awake()
    {
        m_timeService = MelriLor.PCubed.CoreObjectManager.ServiceManager.GetService<TimeService>();
        TestEnabled = (ObfuscatedBool)false;
    }

    void OnDestroy()
    {
        OnDailyCardRefresh = null;
    }

    public void Refresh()
    {
        m_dailyCardResource = PersistentObjectComponent<RemoteConfigManager>.Instance.DailyCardData;

        // We want daily cards to change at around midnight server time
        // Therefore count days or hours since modulo it by the number of daily cards
        // Cards get through the whole cycle before repeating themselves
        var anchorDate = m_dailyCardResource.AnchorDate;
        var currentServerTime = m_timeService.ComputedCurrentServerTime;
        var timeDifference = currentServerTime - anchorDate;

        int currentDay, nextDay;
        if (TestEnabled)
        {
            // Whole hours or days since the anchor wrap around the card list; for example 10.6
            // days with 7 cards truncates to 10, giving index 3 today and 4 next.
            currentDay = (int)timeDifference.TotalHours % m_dailyCardResource.DailyCards.Count;
            nextDay = ((int)timeDifference.TotalHours + 1) % m_dailyCardResource.DailyCards.Count;
        }
        else
        {
            currentDay = (int)timeDifference.TotalDays % m_dailyCardResource.DailyCards.Count;
            nextDay = ((int)timeDifference.TotalDays + 1) % m_dailyCardResource.DailyCards.Count;
        }

        DetermineActiveDailyCard(currentDay, nextDay);

        if (OnDailyCardRefresh != null)
            OnDailyCardRefresh();
    }

    void Update()
    {
        // Setting DayIndex to -1 forces DetermineActiveDailyCard to treat this as a new day; while
        // server time is unreliable GetTimeRemaining never returns 0, so no reset happens.
        if (GetTimeRemaining() <= 0)
        {
            Profile.PlayerProfile.Session.DailyCard.DayIndex = -1;
            Profile.PlayerProfile.Session.DailyCard.Purchased = false;
            Refresh();
        }
    }

    public int GetTimeRemaining()
    {
        var timeRemaining = CalculateTimeRemaining();
        if (m_timeService.ServerTimeReliability != TimeService.Reliability.TimeReliable)
        {
            // The server is unreposnsive so lets check again soon
            return Mathf.Max(1, (int)timeRemaining.TotalSeconds);
        }

        return Mathf.Max(0, (int)timeRemaining.TotalSeconds);
    }

    System.TimeSpan CalculateTimeRemaining()
    {
        if (TestEnabled)
        {
            // Test mode counts to the next full hour: at 14:45:30 this is 60m minus 45m30s,
            // leaving 14m30s.
            return System.TimeSpan.FromHours(HoursBetweenTestRest) - (System.TimeSpan.FromMinutes(m_timeService.ComputedCurrentServerTime.Minute) + System.TimeSpan.FromSeconds(m_timeService.ComputedCurrentServerTime.Second));
        }
        else
        {
            // Normal mode counts to the next server midnight: at 18:00 six hours remain.
            return System.TimeSpan.FromDays(DaysBetweenReset) - m_timeService.ComputedCurrentServerTime.TimeOfDay;
        }
    }

    void DetermineActiveDailyCard(int current, int next)
    {
        m_currentDailyCard = m_dailyCardResource.DailyCards[current];
        m_nextDailyCard = m_dailyCardResource.DailyCards[next];

        Profile.ProfileSession.UserDailyCard userDaily = Profile.PlayerProfile.Session.DailyCard;

        // Same day as saved: show tomorrow's card once today's was bought.
        if (userDaily.DayIndex == current)
        {
            m_displayCardData = userDaily.Purchased ? m_nextDailyCard : m_currentDailyCard;
        }
        else
        {
            userDaily.DayIndex = current;
            userDaily.Purchased = false;

            m_displayCardData = m_currentDailyCard;
        }

        // CardType indexes the attack or defense table chosen by isAttack.
        if (m_displayCardData.isAttack)
        {
            DisplayCard = Database.Instance.GetData<AttackCardData>()[m_displayCardData.CardType];
        }
        else
        {
            DisplayCard = Database.Instance.GetData<DefenseCardData>()[m_displayCardData.CardType];
        }
    }
}
