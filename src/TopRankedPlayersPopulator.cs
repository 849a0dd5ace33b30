using UnityEngine;

/// <summary>
/// Fills the top-three rows and reports start and finish to LeaderboardsScreen.
/// </summary>
public class TopRankedPlayersPopulator : GenericPopulator
{
	public LeaderboardsScreen LeaderboardsScreen;
		
	private void Awake()
	{
		TopRankedPlayersCache.OnCacheReady += PopulateEntries;
		TopRankedPlayersCache.OnCacheFailure += PopulateEntries;
	}

	private void OnDestroy()
	{
		TopRankedPlayersCache.OnCacheReady -= PopulateEntries;
		TopRankedPlayersCache.OnCacheFailure -= PopulateEntries;
	}

	protected override void ShowLoadingSpinner()
	{
		base.ShowLoadingSpinner();
		LeaderboardsScreen.OnTopRankedPlayersPopulatorStarted();
	}

	/// <summary>
	/// Runs on the ready and failure events and only marks this populator finished; rows are built
	/// once LeaderboardsScreen sees both populators finished.
	/// </summary>
	protected override void PopulateEntries()
	{
		Clear();
		HideLoadingSpinner();
		LeaderboardsScreen.OnTopRankedPlayersPopulatorFinished();
	}

	public void Populate()
	{
		Clear();

		if (!PersistentObjectComponent<TopRankedPlayersCache>.Instance.IsCacheValid())
		{
			return;
		}

		var scores = PersistentObjectComponent<TopRankedPlayersCache>.Instance.LeaderboardEntries;
		// Caps the row count at NumTopRanksToDisplay even if the cache holds more, e.g. 5 entries
		// shows 3.
		int num = Mathf.Min(PersistentObjectComponent<TopRankedPlayersCache>.Instance.LeaderboardEntries.Length,
			TopRankedPlayersCache.NumTopRanksToDisplay);
		Populate(scores, num, true);
	}
}
