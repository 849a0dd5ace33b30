/*
 * Fills the child league entries from the configured leagues each time the object is enabled,
 * highest league first, and marks the player's current league; with no leagues it hides every
 * child and shows an error.
 */
using UnityEngine;

public class LeaguePopulator : MonoBehaviour
{
    private UILeagueEntry[] m_entries;
    private League[] m_leagues;

    void Awake()
    {
        m_entries = GetComponentsInChildren< UILeagueEntry >();
        m_leagues = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Leagues;
    }

    void OnEnable() 
    {
        PopulateEntries();
    }

    private void PopulateEntries()
    {
		if(m_leagues.Length == 0)
		{
			HideEntries();
			PopupHandler.ShowErrorMessage(ErrorType.NoLeaguesFound);
			return;
		}


        int playerLeague = Profile.PlayerProfile.PCubed.CurrentLeague;
        for (int i=0; i<m_leagues.Length; ++i)
        {
            // Entries run in reverse order: with 5 leagues, entry 0 gets leagues[4] with
            // leagueIndex 5, and entry 4 gets leagues[0] with index 1. This makes leagueIndex
            // one-based when it is compared with CurrentLeague.
            int leagueIndex = m_leagues.Length - i;

            var leagueInfo = m_leagues[leagueIndex-1];

            if (m_entries[i] == null)
            {
                continue;
            }

            if (playerLeague != -1 && playerLeague == leagueIndex)
            {
                m_entries[i].MakeCurrentLeague(true);
            }
            else
            {
                m_entries[i].MakeCurrentLeague(false);
            }

            m_entries[i].Populate(leagueInfo);
        }
    }

    public void HideEntries()
    {
        for(int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
