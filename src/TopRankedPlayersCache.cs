/*
 * Fetches the top scores of the current leaderboard and stores them sorted by rank.
 * RequestLeaderboardsFromServer asks the leaderboard service for NumTopRanksToDisplay entries,
 * with CacheScores as the callback. CacheScores records the user's rank if present, stores the
 * sorted entries and raises the static OnCacheReady event, or logs and raises OnCacheFailure on a
 * service error.
 */
using System;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public class TopRankedPlayersCache : GenericCache<TopRankedPlayersCache>
{
	public const int NumTopRanksToDisplay = 3;

	public long LatestPlayerRank = -1;

	public static event Action OnCacheReady;
	public static event Action OnCacheFailure;

	public static void CacheReady()
	{
		if (OnCacheReady != null)
		{
			OnCacheReady();
		}
	}

	protected override void FireCacheReady()
	{
		CacheReady();
	}

	public static void CacheFailure()
	{
		if (OnCacheFailure != null)
		{
			OnCacheFailure();
		}
	}

	protected override void OnAwake()
	{
	}

	protected override void RequestLeaderboardsFromServer()
	{
		// The old entries are dropped before the request, so a failed request leaves
		// LeaderboardEntries null.
		LeaderboardEntries = null;

		LeaderboardService leaderboardService = CoreObjectManager.ServiceManager.GetService<LeaderboardService>();

		leaderboardService.RequestLeaderboard(
			LeaderboardService.ScoreRequestType.TopScores,
			PersistentObjectComponent<OnlineState>.Instance.CurrentLeaderboardName,
			NumTopRanksToDisplay,
			true,
			false,
			false,
			CacheScores);
	}

	public void CacheScores(LeaderboardReadResult results)
	{
		if (results.Error.PCubedError != ErrorCodes.PCubedError.PCubedError_OK)
		{
			ErrorTypes.LogError(ErrorType.RequestTopScoresError);
			CacheFailure();
			return;
		}

		User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;

		// Reset so that the rank stays -1 when the user is not among the returned scores.
		LatestPlayerRank = -1;

		System.Collections.Generic.List<LeaderboardScore> scoreList = new System.Collections.Generic.List<LeaderboardScore>();

		for (int i = 0; i < results.Scores.Count; ++i)
		{
			LeaderboardScore score = results.Scores[i];

			if (score == null)
			{
				// Scores after the first null entry are not read.
				break;
			}

			if (score.UserID == user.PCubedID)
			{
				LatestPlayerRank = score.Rank;
			}

			scoreList.Add(results.Scores[i]);
		}

		// Sorts by rank, lowest first; no rows are trimmed here, and the populator caps the
		// display at NumTopRanksToDisplay.
		scoreList.Sort((left, right) =>
		{
			return (int)(left.Rank - right.Rank);
		});

		LeaderboardEntries = scoreList.ToArray();
		CacheReady();
	}
}
