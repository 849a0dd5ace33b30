/*
 * Records the outcome of the last battle and submits it to the matching service, then reports the
 * outcome through two static events. FinishMatch clears earlier state, stores the win flag and
 * sends the submission request. Without a chosen match, it raises the ready event at once and
 * sends nothing. The server callback MatchResultSubmitted clears the pending request and reports
 * analytics. On success it refreshes the leaderboard caches, keeps the result description and
 * sends a battle report to the opponent before raising the ready event. On error it logs the
 * failure, clears the description and raises the failed event.
 */
using System.Collections.Generic;
using UnityEngine;
using Data;
using MelriLor.Core;
using MelriLor.Core.Storage;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;

/// <summary>
///  Container for the match results from the last battle played. Also handles submitting match results 
///  to PCubed
/// </summary>
public class MatchResults : PersistentObjectComponent<MatchResults> 
{
    /// <summary>
    /// Static, so listeners subscribe on the type rather than on an instance and hear about
    /// whichever instance finishes a match.
    /// </summary>
    public static event MatchResultsEvent OnMatchResultsReadyEvent;
    public static event MatchResultsEvent OnMatchResultsFailedEvent;

    public delegate void MatchResultsEvent();

    /// <summary>
    /// The null check lets the event be raised with no subscribers, which would otherwise throw a
    /// NullReferenceException.
    /// </summary>
    static void MatchResultsReady()
    {
        if (OnMatchResultsReadyEvent != null)
        {
            OnMatchResultsReadyEvent();
        }
    }

    static void MatchResultsFailed()
    {
        if (OnMatchResultsFailedEvent != null)
        {
            OnMatchResultsFailedEvent();
        }
    }

    public bool WonLastMatch { get; private set; }
    public MatchResultDescription MatchResultDesc { get; private set; }

    public MelriLor.PCubed.Error MatchErrorResult;

    /// <summary>
    /// Both flags stay false while a submission is pending, and the callback sets exactly one of
    /// them to true.
    /// </summary>
    public bool ResultsSuccess = false;
    public bool ResultsFailed = false;
    /// <summary>
    /// Holds the request that was sent until MatchResultSubmitted runs and clears it.
    /// </summary>
    private Request request = null;

    private void Awake()
    {
        Reset();
    }

    /// <summary>
    /// Runs on Awake and at the start of every FinishMatch, so no flag, description or error from a
    /// previous match carries over.
    /// </summary>
    private void Reset()
    {
        WonLastMatch = false;
        ResultsSuccess = false;
        ResultsFailed = false;

        MatchResultDesc = null;
        MatchErrorResult = MelriLor.PCubed.Error.None;
        request = null;
    }

    public void FinishMatch(bool win)
    {
        Reset();
        // Set after Reset because Reset clears it; the callback later reads this field rather than
        // the value that was submitted.
        WonLastMatch = win;

        SubmitMatchResults(WonLastMatch);
    }

    private void SubmitMatchResults(bool win)
    {
        if (request == null)
        {
			// This may be the case if you play the battle without finding a match in test mode.
            if (CurrentMatch.Instance.ChosenMatch == null)
            {
                // Listeners get the ready event with MatchResultDesc still null and ResultsSuccess
                // still false, so they must cope with an outcome that has no server result.
                MatchResultsReady();
                return;
            }

            var matchingService = MelriLor.PCubed.CoreObjectManager.ServiceManager.GetService<MatchingService>();
            // A win maps to Result.Win and anything else to Result.Loss, and the server is asked
            // for 10 leaderboard rows.
            request = matchingService.SubmitResult(CurrentMatch.Instance.ChosenMatch,
                (win) ? MatchDescription.Result.Win : MatchDescription.Result.Loss,
                new MatchingService.MatchResultSubmitted(MatchResultSubmitted),
                10);
        }
    }

    /// <summary>
    /// Invoked by MatchingService when the submission completes, whether it succeeded or not.
    /// </summary>
    public void MatchResultSubmitted(MelriLor.PCubed.Error result, MatchResultDescription matchResult, LeaderboardReadResult leaderboardData)
    {

        request = null;
        MatchErrorResult = result;
		
		// Analytics run before the error check, so the battle end is reported on failed
		// submissions too.
		AnalyticsManager.OnBattleEnd(WonLastMatch);
		
        if (result == MelriLor.PCubed.Error.None)
        {
            ResultsSuccess = true;

            // Cache leader scores
            LeaderboardsCache.Instance.CacheScores(leaderboardData);

            // Ranks start at 1, so NumTopRanksToDisplay or less means the player is inside the
            // returned top-ranked rows.
            if (matchResult.UserRankAfter <= TopRankedPlayersCache.NumTopRanksToDisplay)
            {
                // PCubed provided us with an updated leaderboard and we only want to 
                // cache the top 3.
                TopRankedPlayersCache.Instance.CacheScores(leaderboardData);
            }
            else
            {
                TopRankedPlayersCache.Instance.GetLeaderboards();
            }

            CacheManager.Instance.ResetTimer();

            // Stored before the ready event is raised, so listeners can read the rank and points
            // from it.
            MatchResultDesc = matchResult;

            {
                // Battle report for the opponent
                var scores = new Dictionary<string, object>();
                // Stored as long values 1 or 0 rather than as a bool.
                scores["OpponentWon"] = WonLastMatch ? 1L : 0L;
                scores["OpponentAlias"] = Profile.PlayerProfile.PCubed.Alias;
                scores["OpponentRank"] = matchResult.UserRankAfter;
                scores["OpponentMonster"] = Profile.PlayerProfile.CurrentMonsterIndex;
                scores["OpponentMonsterLevel"] = Profile.PlayerProfile.Monster.Level;
                scores["PopulationLoss"] = matchResult.OpponentPointsStolen;
                // Uses the opposite outcome (!WonLastMatch) and the gap between this player's
                // monster level and the opponent's city level; for example, monster level 12
                // against city level 10 passes 2.
                scores["ExperienceGain"] = ExperienceUtility.CalculateCityExp(!WonLastMatch, GameContext.Instance.Monster.Monster.Level - CurrentMatch.Instance.OpponentUserState.CityLevel);
                scores["ExperienceGainMultiplier"] = GameContext.Instance.ExperienceBoostManager.CityBoostPercentage;
                scores["OpponentCards"] = CardEncodingHelper.EncodeCardIDsToString(Profile.PlayerProfile.AttackCards.Deck.Cards);
                // One more than the turn count; for example, a 4-turn battle reports 5 cards
                // played.
                scores["TotalCardsPlayed"] = TemporaryRewards.Instance.BattleTurnCount + 1;
                scores["InteractionPerfects"] = TemporaryRewards.Instance.BattlePerfectInteractions;
                // A win reads this player's profile health and the monster object's current
                // health, while a loss reads the opponent's city health and the city object's
                // current health.
                scores["TotalHealth"] = WonLastMatch ? Profile.PlayerProfile.Level.Health : CurrentMatch.Instance.OpponentUserState.CityHealth;
                scores["HealthRemaining"] = WonLastMatch ? GetHealth(GameContext.Instance.Monster.gameObject) : GetHealth(GameContext.Instance.City.gameObject);

                var stringTable = Database.Instance.GetData<StringTableData>();

                var titleString = stringTable.Translate("ID_GAMETITLE");
                var messageString = stringTable.TranslateWithParameter("ID_NOTIFICATION_PLAYER_ATTACKED", Profile.PlayerProfile.PCubed.Alias);

                // Sent to the opponent of the chosen match with a push title and text from the
                // string table, and MessageSent is the completion callback.
                PCubedMessageSender.Instance.SendUserMessageWithPush(
                    CurrentMatch.Instance.ChosenMatch.OpponentID,
                    Inbox.PCubedMessageType.PCubedBattleReport,
                    scores,
                    titleString,
                    messageString,
                    null,
                    MessageSent);
            }

            // Raised once the report has been handed to the sender, regardless of whether
            // MessageSent has reported yet.
            MatchResultsReady();
        }
        else
        {
            ResultsFailed = true;
            ErrorTypes.LogError(ErrorType.MatchResultsSubmissionFailure, result);
            // The description is cleared so that listeners of the failed event find no stale
            // result.
            MatchResultDesc = null;

            MatchResultsFailed();
        }
    }

    /// <summary>
    /// Assumes the target has a HealthComponent, because GetComponent returns null otherwise and
    /// reading CurrentHealth would throw.
    /// </summary>
    private int GetHealth(GameObject target)
    {
        return target.GetComponent<HealthComponent>().CurrentHealth;
    }

    /// <summary>
    /// Only a failure is acted on (it is logged), and the second parameter is ignored.
    /// </summary>
    public void MessageSent(bool success, long unknown)
    {
        if (!success)
        {
            ErrorTypes.LogError(ErrorType.UserMessageSendFailure);
        }
    }

    public void WinBattle()
    {
        FinishMatch(true);
    }

    public void LoseBattle()
    {
        FinishMatch(false);
    }

    /// <summary>
    /// Clears only the description and leaves WonLastMatch and the success and failure flags as
    /// they are.
    /// </summary>
    public void ClearMatchResults()
    {
        MatchResultDesc = null;
    }
}
