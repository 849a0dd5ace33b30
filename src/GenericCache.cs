/*
 * Base for singleton leaderboard caches. The cache counts as valid whenever its entries are
 * non-null. Subclasses supply the server request and the ready notification.
 */
using UnityEngine;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;

public abstract class GenericCache<T> : PersistentObjectComponent<T> where T : GenericCache<T>
{
    protected const long InvalidPlayerRank = -1;
    public MelriLor.PCubed.Services.LeaderboardScore[] LeaderboardEntries { get; protected set; }

    protected abstract void OnAwake();
    protected abstract void RequestLeaderboardsFromServer();
    protected abstract void FireCacheReady();

    private void Awake()
    {
        LeaderboardEntries = null;
        OnAwake();
    }

    public void GetLeaderboards()
    {
        // The request is deferred until the online state reports that leaderboards are ready, so
        // it may run later rather than immediately.
        OnlineState.Instance.FireWhenLeaderboardsReady(RequestLeaderboardsFromServer);
    }

    public virtual bool IsCacheValid()
    {
        // An empty array still counts as valid; only null forces a refresh.
        return LeaderboardEntries != null;
    }

    public void ClearCache()
    {
        LeaderboardEntries = null;
    }
}
