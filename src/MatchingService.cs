/*
 * Wraps the server's matching endpoints for the signed-in user. Each public method builds a
 * Request for the current user from UserService, sets its arguments and completion callback, and
 * sends it through the request manager. The private handlers read the response, update the shared
 * m_currentMatches list and call the caller's delegate with the error code and parsed values.
 * Random matches from FindMatches replace the earlier random ones, crew matches are appended, a
 * refresh updates expiry times in place, and a fully successful submission removes its match.
 * Start must run before any request method, because it resolves the user service.
 */
using System;
using System.Collections.Generic;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;

/// <summary>
/// PvP Matchmaking is handled by this service.
/// </summary>
public class MatchingService : OnlineService
{
    /// <summary>
    /// Receives the error code plus the parsed result and leaderboard data, and both are null
    /// unless the submission fully succeeded.
    /// </summary>
    public delegate void MatchResultSubmitted(Error result, MatchResultDescription matchResult, LeaderboardReadResult leaderboardData);
    public delegate void MatchesFound(Error result, long hostCurrentRank, long hostCurrentScore);
    public delegate void MatchesCreated(Error result, List<MatchDescription> match, long hostCurrentRank, long hostCurrentScore);

    /// <summary>
    /// Resolved in Start and null until then, and every request method reads CurrentUser from it.
    /// </summary>
    private UserService m_userService;

    private List<MatchDescription> m_currentMatches = new List<MatchDescription>();
    /// <summary>
    /// Returns the live list itself, so changes made by the handlers show up through any reference
    /// callers keep.
    /// </summary>
    public List<MatchDescription> CurrentMatches { get { return m_currentMatches; } }

    public override void Start(IRequestManager requestManager, IOnlineServiceManager serviceManager)
    {
        base.Start(requestManager, serviceManager);
        m_userService = serviceManager.GetService<UserService>();
    }

    /// <summary>
    /// Passing true keeps the crew matches and removes only the random ones, while passing false
    /// empties the list.
    /// </summary>
    public void ClearMatches(bool onlyRandomMatches)
    {
        if (onlyRandomMatches)
        {
            m_currentMatches.RemoveAll((MatchDescription md) => { return md.OpponentIsRandom; });
        }
        else
        {
            m_currentMatches.Clear();
        }
    }

    public void ClearExpiredMatches()
    {
        m_currentMatches.RemoveAll((MatchDescription md) => { return md.IsExpired; });
    }

    /// <summary>
    /// Attempts to find suitable opponents for the authenticated user based on their ELO. If success, then valid
    /// opponents will be created. Opponents have a short shelf life, so it's recommended to not call this function
    /// until you're ready to start the battle process.
    /// </summary>
    /// <param name="leaderboardName">Generally this one should match the global leaderboard.</param>
    public void FindMatches(string leaderboardName, int leagueValue, MatchesFound matchesFound)
    {
        Request request = new Request("/matching/find", m_userService.CurrentUser);
        request.SetCompleteCallback((Request req) => { OnMatchesFound(req, matchesFound); });
        request.SetArgument("lb_name", leaderboardName);
        // The league value is sent under the "level" argument.
        request.SetArgument("level", leagueValue);
        m_requestManager.SendRequest(request);
    }

    /// <summary>
    /// Attempts to find crew mates as opponents.
    /// </summary>
    /// <param name="leaderboardName">Generally this one should match the global leaderboard.</param>
    public void MatchWithUsers(string leaderboardName, List<long> opponentIDs, MatchesCreated matchCreated)
    {
        Request request = new Request("/matching/with_users", m_userService.CurrentUser);
        request.SetCompleteCallback((Request req) => { OnNonRandomMatchesCreated(req, matchCreated); });
        request.SetArgument("lb_name", leaderboardName);
        // The whole ID list goes into one request, and the server's reply is handled by
        // OnNonRandomMatchesCreated.
        request.SetArgument("opponent_ids", opponentIDs);
        m_requestManager.SendRequest(request);
    }

    /// <summary>
    /// Renews the time left on a match so a user doesn't have to go through the entire battle process
    /// just because they took a little longer to find an opponent. Should be done before there are too many
    /// matches to check as this just asks the server once instead of several times.
    /// </summary>
    /// <param name="matches">Old matches that need to be updated from the server.</param>
    public Request RefreshMatches(List<MatchDescription> matches, Action<Error> matchesRefreshed)
    {
        Request request = new Request("/matching/refresh", m_userService.CurrentUser);
        request.SetCompleteCallback((Request req) => { OnMatchesRefreshed(req, matchesRefreshed); });
        // Only the match IDs are sent, and the expiry times in the reply are applied to the
        // matching entries already in m_currentMatches.
        request.SetArgument("match_ids", matches.ConvertAll((MatchDescription m) => { return m.ID; }));
        m_requestManager.SendRequest(request);

        // The request is returned so the caller can hold on to it while it is in flight.
        return request;
    }

    /// <summary>
    /// Updates grid on server after a victory or defeat.
    /// </summary>
    public Request SubmitResult(MatchDescription match, MatchDescription.Result result, MatchResultSubmitted resultSubmitted, int numLBResults = 10)
    {
        Request request = new Request("/matching/submit_result", m_userService.CurrentUser);
        // The lambda captures the match, so OnSubmitComplete can remove that exact object from the
        // list once the submission succeeds.
        request.SetCompleteCallback((Request req) => { OnSubmitComplete(req, match, resultSubmitted); });
        request.SetArgument("match_id", match.ID);
        // The enum is sent as its integer value.
        request.SetArgument("result", (int)result);
        request.SetArgument("num_lb_results", numLBResults);
        m_requestManager.SendRequest(request);

        return request;
    }

    private void OnMatchesFound(Request req, MatchesFound matchesFound)
    {
        long currentRank = 0;
        long currentScore = 0;

        // Defaults to Unknown, so a successful request that lacks any of the four keys still
        // reports an error to the caller.
        Error result = Error.Unknown;
        if (req.IsSuccessful)
        {
            IDictionary<string, object> userMetaDataTree;
            IList<object> matchDataTrees;
            if (Helpers.TryGetTypedValue(req.ResponseData, "matches", out matchDataTrees) &&
                Helpers.TryGetTypedValue(req.ResponseData, "user", out userMetaDataTree) &&
                Helpers.TryGetTypedValue(userMetaDataTree, "rank", out currentRank) &&
                Helpers.TryGetTypedValue(userMetaDataTree, "score", out currentScore))
            {
                // Random matches are cleared only after the response has been checked, so a
                // malformed reply leaves the previous matches in place.
                ClearMatches(true);

                result = req.Status.PCubedError;

                for (int matchIndex = 0; matchIndex < matchDataTrees.Count; ++matchIndex)
                {
                    // Rows that are not dictionaries, and rows that CreateFromDataTree rejects
                    // with null, are skipped without affecting the result.
                    IDictionary<string, object> matchRow = matchDataTrees[matchIndex] as IDictionary<string, object>;
                    if (matchRow != null)
                    {
                        MatchDescription matchDesc = MatchDescription.CreateFromDataTree(matchRow, true);
                        if (matchDesc != null)
                        {
                            m_currentMatches.Add(matchDesc);
                        }
                    }
                }
            }
        }
        else
        {
            result = req.Status.PCubedError;
        }

        // The callback is optional, and a null delegate is skipped.
        if (matchesFound != null)
        {
            matchesFound(result, currentRank, currentScore);
        }
    }

    /// <summary>
    /// Works like OnMatchesFound but appends without clearing and also returns the new matches,
    /// which stay null when the request or the parsing fails.
    /// </summary>
    private void OnNonRandomMatchesCreated(Request req, MatchesCreated matchCreated)
    {
        long currentRank = 0;
        long currentScore = 0;

        Error result = Error.Unknown;
        List<MatchDescription> newMatches = null;

        if (req.IsSuccessful)
        {
            IDictionary<string, object> userMetaDataTree;
            IList<object> matchDataTrees;
            if (Helpers.TryGetTypedValue(req.ResponseData, "matches", out matchDataTrees) &&
                Helpers.TryGetTypedValue(req.ResponseData, "user", out userMetaDataTree) &&
                Helpers.TryGetTypedValue(userMetaDataTree, "rank", out currentRank) &&
                Helpers.TryGetTypedValue(userMetaDataTree, "score", out currentScore))
            {
                newMatches = new List<MatchDescription>();

                result = req.Status.PCubedError;

                for (int matchIndex = 0; matchIndex < matchDataTrees.Count; ++matchIndex)
                {
                    IDictionary<string, object> matchRow = matchDataTrees[matchIndex] as IDictionary<string, object>;
                    if (matchRow != null)
                    {
                        MatchDescription matchDesc = MatchDescription.CreateFromDataTree(matchRow, true);
                        if (matchDesc != null)
                        {
                            // Each match goes into both the shared list and the per-call list, so
                            // the caller can tell which entries this call created.
                            m_currentMatches.Add(matchDesc);
                            newMatches.Add(matchDesc);
                        }
                    }
                }
            }
        }
        else
        {
            result = req.Status.PCubedError;
        }

        if (matchCreated != null)
        {
            matchCreated(result, newMatches, currentRank, currentScore);
        }
    }

    private void OnMatchesRefreshed(Request req, Action<Error> matchesRefreshed)
    {
        // Starts from the request status, which is overridden to Unknown when a successful reply
        // has no "matches" list.
        Error result = req.Status.PCubedError;

        if (req.IsSuccessful)
        {
            IList<object> matchDataTrees;
            if (Helpers.TryGetTypedValue(req.ResponseData, "matches", out matchDataTrees))
            {
                for (int matchIndex = 0; matchIndex < matchDataTrees.Count; ++matchIndex)
                {
                    IDictionary<string, object> matchRow = matchDataTrees[matchIndex] as IDictionary<string, object>;
                    string matchID;
                    long validUntil;
                    if (Helpers.TryGetTypedValue(matchRow, "match_id", out matchID) &&
                        Helpers.TryGetTypedValue(matchRow, "valid_until", out validUntil))
                    {
                        // Rows whose ID matches no current match are ignored; for example, an ID
                        // that was removed after a submission simply gets no update.
                        MatchDescription matchDesc = m_currentMatches.Find((MatchDescription m) => { return m.ID == matchID; });
                        if (matchDesc != null)
                        {
                            matchDesc.UpdateExpiration(validUntil);
                        }
                    }

                }
            }
            else
            {
                result = Error.Unknown;
            }
        }

        if (matchesRefreshed != null)
        {
            matchesRefreshed(result);
        }
    }

    private void OnSubmitComplete(Request req, MatchDescription match, MatchResultSubmitted resultSubmitted)
    {
        Error result = req.Status.PCubedError;
        MatchResultDescription matchResult = null;
        LeaderboardReadResult leaderboardResult = null;

        if (req.IsSuccessful)
        {
            // matchResult can be non-null while the result is still Unknown, when the leaderboard
            // data is missing.
            matchResult = MatchResultDescription.CreateFromDataTree(req.ResponseData);

            IDictionary<string, object> lb;

            if (matchResult != null && Helpers.TryGetTypedValue(req.ResponseData, "leaderboard_data", out lb))
            {
                leaderboardResult = new LeaderboardReadResult(req, lb);

                // The match is removed only when both the result and the leaderboard data parsed,
                // so a failed submission keeps it in the list.
                m_currentMatches.Remove(match);

            }
            else
            {
                result = Error.Unknown;
            }
        }

        if (resultSubmitted != null)
        {
            resultSubmitted(result, matchResult, leaderboardResult);
        }
    }

}
