/*
 * Drives the matchmaking screen. It builds a fixed pool of four entry objects once; then, each
 * time the object is enabled, it pushes the player's public state and asks the matching service
 * for opponents. Returned matches whose user state decodes and validates fill the pool in order,
 * while an empty or all-invalid result retries up to three times before refunding and raising an
 * error. Refreshing the list costs currency, and RefundCost returns that currency and the battle's
 * energy when matchmaking fails. CurrentMatch calls EnterPage and the spinner methods to reset the
 * screen after a rejected pick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.PCubed;

public class MatchMakingPopulator : MonoBehaviour
{
    /// <summary>
    /// Caps automatic retries when no valid opponent shows. The counter resets in OnEnable, so a
    /// visit that only ever gets empty results makes the first fetch plus three retries before
    /// giving up.
    /// </summary>
    private const int m_maxRefreshes = 3;
    public GameObject MatchmakingEntryTemplate;
    public GameObject LoadingSpinner;
    public GameObject RefreshButton;
    public Text RefreshCost;
    private const short maxMatchEntries = 4;
    private List< UIMatchMakingEntry > m_entries = new List< UIMatchMakingEntry >();
    private int m_refreshCounter = 0;
    private MatchingService m_matchingService = null;
    private bool m_lastRefreshPremium = false;

    public System.Action<List<UIMatchMakingEntry>> OnPopulated;

    void Awake()
    {
        m_matchingService = CoreObjectManager.ServiceManager.GetService< MatchingService >();
        // Build the entries early to help reduce jerky behaviour as more entries instances are being instantiated.
        InitialiseEntries();
    }

    void InitialiseEntries()
    {
        DeleteEntries();
        for (int i = 0; i < maxMatchEntries; i++)
        {
            //Build the entry object
            GameObject entryInstance = null;
            entryInstance = (GameObject)Instantiate(MatchmakingEntryTemplate,
                Vector3.zero,
                Quaternion.identity);
			
			// Passing false keeps the template's local layout under this parent instead of
			// preserving its world position.
			entryInstance.transform.SetParent(transform, false);
            entryInstance.transform.name = string.Format("leaderboard_{0:00}", i);
			entryInstance.SetActive(false);
            UIMatchMakingEntry entryCtrl = entryInstance.GetComponent<UIMatchMakingEntry>();
            m_entries.Add(entryCtrl);
        }
    }

    void OnEnable()
    {
        m_refreshCounter = 0;
        EnterPage();
        RefreshCost.text = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Costs_RefreshOpponents.ToString("N0");
    }

    /// On enter page we want to refresh our data if we don't have any to show.
    public void EnterPage()
    {
        RefreshButton.SetActive(false);
        HideEntries();
        ShowLoadingSpinner();

		GetMatches();
    }

    void GetMatches()
    {
		// A player not registered in the current leaderboard has their league reset and saved
		// before any matches are sought.
		if(!PersistentObjectComponent<OnlineState>.Instance.IsRegisteredInCurrentLeaderboard())
		{
			Profile.PlayerProfile.PCubed.ResetCurrentLeague();
			Profile.PlayerProfile.PCubed.Save();
		}
 
        PersistentObjectComponent<MCTPCubedManager>.Instance.PushPublicUserState(()=> FindMatches());
    }
    
    void FindMatches()
    {
        m_matchingService.FindMatches(
                PersistentObjectComponent<OnlineState>.Instance.CurrentLeaderboardName, 
                Profile.PlayerProfile.Level.Health, 
                OnMatchesReturned);
    }

    void OnMatchesReturned(Error result, long hostCurrentRank, long hostCurrentScore)
    {
        // On failure the spinner stays visible and the refresh button stays hidden; the refund and
        // the error trigger end the attempt.
        if (result != Error.Success)
        {
            RefundCost();
            PopupHandler.ShowErrorMessage(ErrorType.FindMatchesReturnedError);
            PersistentObjectComponent<MCTPCubedManager>.Instance.SetPCubedErrorTrigger(true);
        }
        else
        {
            HideLoadingSpinner();
            RefreshButton.SetActive(true);
            PopulateEntries();
        }
    }

    // Sets up the user entry as well as any other ones.
    void PopulateEntries()
    {
        // Entries come from the service's current match list, not from the callback arguments, and
        // at most four are shown.
        var matches = m_matchingService.CurrentMatches;

        HideEntries();
        
        // Let the player know we don't have any entries to show them and disable refresh.
        if (matches.Count == 0)
        {
            RefundCost();
            PopupHandler.ShowErrorMessage(ErrorType.NoOpponentsFound);
            PersistentObjectComponent<MCTPCubedManager>.Instance.SetPCubedErrorTrigger(true);
            return;
        }

        for (int i = 0; i < maxMatchEntries && i < matches.Count; i++)
        {
            var match = matches[i];
			MCTPublicUserState matchUserState = new MCTPublicUserState();

			// An empty user state is only logged; it is still passed to Decode, and Validate
			// decides whether the entry appears.
			if(string.IsNullOrEmpty(match.UserState))
			{
				Debug.Log(string.Format("User state is null for Alias{0}, Id{1}.", match.Alias, match.ID));
			}

			matchUserState.Decode(match.UserState);

			// An invalid match leaves slot i hidden, so visible slots can have gaps: if matches 0
			// and 2 are valid, slots 0 and 2 show and slot 1 does not.
			if(matchUserState.Validate(false))
			{
                m_entries[i].Populate(i, match, matchUserState);
                m_entries[i].gameObject.SetActive(true);
            }
        }

        // Listeners receive all four pooled entries, hidden ones included, and they run before the
        // retry check.
        if (OnPopulated != null)
            OnPopulated.Invoke(m_entries);

        // If we didn't have any entries show up return magic heals and let the player try again.
        List< UIMatchMakingEntry > availableEntries = m_entries.FindAll((c)=>c.gameObject.activeSelf == true);

        if (availableEntries.Count == 0)
        {
            if (m_refreshCounter < m_maxRefreshes)
            {
                m_refreshCounter++;
                EnterPage();
            }
            else
            {
                RefundCost();
                PopupHandler.ShowErrorMessage(ErrorType.NoOpponentsFound);
                PersistentObjectComponent<MCTPCubedManager>.Instance.SetPCubedErrorTrigger(true);
            }
        }
    }

    public void ShowLoadingSpinner()
    {
        LoadingSpinner.SetActive(true);
        LoadingSpinner.GetComponent< Animator >().Play("loading_wheel_anim");
    }

    public void HideLoadingSpinner()
    {
        LoadingSpinner.GetComponent< Animator >().StopPlayback();
        LoadingSpinner.SetActive(false);
    }

    public void HideEntries()
    {
        foreach( UIMatchMakingEntry mme in m_entries ) 
        {
            mme.gameObject.SetActive( false );
        }   
    }

    void DeleteEntries()
    {
        // Make sure there aren't any children left.
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed while this
            // loop walks the children.
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Spending the refresh cost sets the premium flag, so a later failure also returns the
    /// currency. Clearing CurrentMatch first resets its pending request, so a new pick can be made.
    /// </summary>
    public void RefreshMatchOpponents()
    {
        if (Profile.PlayerProfile.Currency.Spend( (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Costs_RefreshOpponents ))
        {
            AnalyticsManager.OnRefreshMatchmaking();
            PersistentObjectComponent<CurrentMatch>.Instance.ClearCurrentMatch();
            m_lastRefreshPremium = true;
            EnterPage();
        }
        else
        {
            AnalyticsManager.OnIAPStoreEnter("MatchMakingRefreshCost");
            this.gameObject.GetComponent< ButtonTrigger >().SetTrigger("iap.enter");
        }
    }

    void RefundCost()
    {
        // The flag is reset only here, after a refund, so it stays set across successful fetches
        // until some failure uses it.
        if (m_lastRefreshPremium)
        {
            Profile.PlayerProfile.Currency.Increase( (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Costs_RefreshOpponents, false );
        }
        
        // Energy equal to one battle's cost is returned on every failure path.
        Profile.PlayerProfile.Energy.Increase( (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Energy_Cost_Single_Battle, false );
        m_lastRefreshPremium = false;
    }
}
