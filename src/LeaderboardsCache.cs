/*
 * Fetches part of the current leaderboard and keeps the rows to show beneath the top three.
 * RequestLeaderboardsFromServer asks the leaderboard service for eight entries, with CacheScores
 * as the callback. CacheScores records the current user's score and rank, trims the rows, stores
 * them in LeaderboardEntries and raises the static OnCacheReady event, or logs and raises
 * OnCacheFailure on a service error. FireCacheReady sends the base cache's ready signal through
 * the same static event.
 */
using System;
using System.Collections.Generic;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public class LeaderboardsCache : GenericCache<LeaderboardsCache>
{
	private const int NumLeaderboardsToGet = 8;
	private const int NumLeaderboardsToDisplay = 4;

	public LeaderboardScore LatestUserScore;
	/// <summary>
	/// Stays -1 when the user is absent from the last successful result.
	/// </summary>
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
		LatestUserScore = null;
	}

	protected override void RequestLeaderboardsFromServer()
	{
		LeaderboardService leaderboardService = CoreObjectManager.ServiceManager.GetService<LeaderboardService>();

		leaderboardService.RequestLeaderboard(
			LeaderboardService.ScoreRequestType.All,
			PersistentObjectComponent<OnlineState>.Instance.CurrentLeaderboardName,
			NumLeaderboardsToGet,
			true,
			false,
			false,
			CacheScores);
	}

	public void CacheScores(LeaderboardReadResult results)
	{
		if (results.Error.PCubedError != ErrorCodes.PCubedError.PCubedError_OK)
		{
			ErrorTypes.LogError(ErrorType.RequestLeaderboardError);
			CacheFailure();
			return;
		}

		User user = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;

		LatestPlayerRank = -1;

		List<LeaderboardScore> loseList = new List<LeaderboardScore>();

		int loserIndex = -1;

		for (int i = 0; i < results.Scores.Count; ++i)
		{
			LeaderboardScore score = results.Scores[i];

			if (score == null)
			{
				// Scores after the first null entry are ignored.
				break;
			}

			if (score.UserID == user.PCubedID)
			{
				LatestUserScore = results.Scores[i];
				LatestPlayerRank = score.Rank;
			}

			// Ranks 1 to 3 are left out here, and loserIndex is the user's position in this list
			// before the sort.
			if (score.Rank > 3)
			{
				if (score.UserID == user.PCubedID)
				{
					loserIndex = loseList.Count;
				}

				loseList.Add(results.Scores[i]);
			}
		}

		loseList.Sort((left, right) =>
		{
			return (int)(left.Rank - right.Rank);
		});

		// If the user is absent or ranked under 7, the first four rows remain; otherwise the two
		// rows above the user, the user's row and one row below remain, e.g. loserIndex 5 keeps
		// indices 3 to 6.
		if (loserIndex == -1 || LatestPlayerRank < (NumLeaderboardsToGet - 1))
		{
			if (loseList.Count > NumLeaderboardsToDisplay)
			{
				loseList.RemoveRange(NumLeaderboardsToDisplay, loseList.Count - NumLeaderboardsToDisplay);
			}
		}
		else
		{
			for (int i = loseList.Count - 1; i >= 0; --i)
			{
				if (i < loserIndex - 2 || i > loserIndex + 1)
				{
					loseList.RemoveAt(i);
				}
			}
		}

		LeaderboardEntries = loseList.ToArray();

		CacheReady();
	}
}
