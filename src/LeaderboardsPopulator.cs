using UnityEngine;

/// <summary>
/// Fills the rows below the top three and reports start and finish to LeaderboardsScreen.
/// </summary>
public class LeaderboardsPopulator : GenericPopulator
{
	public LeaderboardsScreen LeaderboardsScreen;

	/// <summary>
	/// Subscribed in Awake and removed in OnDestroy, so the static events never hold a destroyed
	/// populator.
	/// </summary>
	private void Awake()
	{
		LeaderboardsCache.OnCacheReady += PopulateEntries;
		LeaderboardsCache.OnCacheFailure += PopulateEntries;
	}

	private void OnDestroy()
	{
		LeaderboardsCache.OnCacheReady -= PopulateEntries;
		LeaderboardsCache.OnCacheFailure -= PopulateEntries;
	}

	protected override void ShowLoadingSpinner()
	{
		base.ShowLoadingSpinner();
		LeaderboardsScreen.OnLeaderboardsPopulatorStarted();
	}

	/// <summary>
	/// The ready and failure events only clear and report finished; rows are built later by Populate
	/// once both populators finish.
	/// </summary>
	protected override void PopulateEntries()
	{
		Clear();
		HideLoadingSpinner();
		LeaderboardsScreen.OnLeaderboardsPopulatorFinished();
	}

	public void Populate()
	{
		Clear();

		// An invalid cache leaves the list empty.
		if (!PersistentObjectComponent<LeaderboardsCache>.Instance.IsCacheValid())
		{
			return;
		}

		var scores = PersistentObjectComponent<LeaderboardsCache>.Instance.LeaderboardEntries;
		Populate(scores, scores.Length, false);
	}
}
