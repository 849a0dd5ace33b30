using System;
using UnityEngine;

/// Helper functions for dealing with leagues
public static class Leagues
{
    /// Find out which League corresponds to the provided Awesomeness total.
    /// Writes the result to an out param.
    public static bool GetLeague(int awesomeness, out League foundLeague)
    {
        foreach (var league in PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Leagues)
        {
            if (awesomeness >= league.MinAwe && awesomeness <= league.MaxAwe)
            {
                foundLeague = league;
                return true;
            }
            else
            {
                // The last league handle the case where awesomenss is greater than the MaxAwe of the last one.
				var leagueConfig = PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Leagues;
				// Only the last league in config takes scores above its MaxAwe.
				if (league.LeagueIndex == leagueConfig[leagueConfig.Length-1].LeagueIndex &&
                    awesomeness >= league.MaxAwe)
                {
                    foundLeague = league;
                    return true;
                }
            }
        }

        // On no match, this falls back to a league with index 1 and default fields, and returns
        // false.
        foundLeague = new League {LeagueIndex = 1};

        return false;
    }
    
    /// Find out which League corresponds to the provided League index
    public static League GetLeague(int leagueIndex)
    {
        foreach (var league in PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Leagues)
        {
            if (leagueIndex == league.LeagueIndex)
            {
                return league;
            }
        }

        // Same fallback league as above when the index is not configured.
        return new League {LeagueIndex = 1};
    }


    /// For a given leagueIndex return the equivilant leagueName
    public static string GetLeagueName(int leagueIndex) {
        foreach (var league in PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Leagues) {
            if (leagueIndex == league.LeagueIndex) {
                string outputName = league.Name;

                string activeEventName = PersistentObjectComponent<LTEManager>.Instance.LTEventName;
                if (!string.IsNullOrEmpty(activeEventName)) {
                    // Throws KeyNotFound if the active event has no banner data entry.
                    if (PersistentObjectComponent<RemoteConfigManager>.Instance.LTEBannerData[activeEventName].IsTournament) {
                        // For tournament events the event name is added in upper case, e.g. "Gold"
                        // with event "spring" becomes "Gold_SPRING".
                        outputName += "_" + activeEventName.ToUpper();
                    }
                }

                return outputName;
            }
        }
        // An unknown index returns an empty name.
        return string.Empty;
    }
}
