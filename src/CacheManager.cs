/*
 * Keeps the two leaderboard caches fresh. A refresh runs when either cache is invalid or the
 * RefreshCacheTime timer has expired. UpdateCaches subscribes to both caches' ready and failure
 * events, starts a coroutine that waits for two signals, and only then asks both caches to fetch.
 * Each ready handler unsubscribes itself and raises one signal; once both have arrived, the
 * refresh timer resets and all handlers detach. A non-null m_waitForCacheTimeout marks a request
 * in flight. A failure event, or that timeout expiring in Update, abandons the request and clears
 * the marker.
 */
using System.Collections;
using UnityEngine;

using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Data;

public class CacheManager : PersistentObjectComponent<CacheManager>
{
    ////////////////////////////////////////////////////////////
    // Constants

    protected const float RefreshCacheTime = 30.0f;
    /// <summary>
    /// The same name must be used by the Wait in WaitForCaches and by both Activate calls, or the
    /// wait never completes.
    /// </summary>
    private const string SignalWatcherName = "WaitForCaches";

    ////////////////////////////////////////////////////////////
    // Fields

    public LeaderboardsCache CacheL;
    public TopRankedPlayersCache CacheTRP;
    /// <summary>
    /// Measures the age of the cached data; it is reset only after both caches have reported ready.
    /// </summary>
    protected Timeout m_timeout;
    
    private SignalWatcher m_signalWatcher = null;
    /// <summary>
    /// Non-null exactly while a refresh is in flight, which blocks overlapping requests and is
    /// polled in Update for the request timeout.
    /// </summary>
    private Timeout m_waitForCacheTimeout = null;

    ////////////////////////////////////////////////////////////
    // Unity interface implementation

    private void Awake()
    {
        m_waitForCacheTimeout = null;
        m_signalWatcher = null;
        m_timeout = new Timeout(RefreshCacheTime);

        // UpdateCaches can be triggered from several places; its NeedsUpdating and in-flight
        // checks make extra triggers harmless.
        OnlineState.Instance.FireWhenLeaderboardsReady(UpdateCaches);
        MCTPCubedManager.OnPCubedRefreshServices += UpdateCaches;
    }

    private void Update()
    {
        // CacheFailure nulls this field, so a timed-out request is logged once rather than every
        // frame.
        if (m_waitForCacheTimeout != null && m_waitForCacheTimeout.HasExpired())
        {
            // Request timed-out
            // Use an Error to log out what happened
            ErrorTypes.LogError(ErrorType.LeaderboardCacheRequestTimeout);

            // Call attached failure callbacks and detach
            CacheFailure();
        }
    }

    ////////////////////////////////////////////////////////////
    // Methods

    public void ResetTimer()
    {
        m_timeout.SaveTime();
    }

    public bool HasExpired()
    {
        return m_timeout.HasExpired();
    }

    public bool NeedsUpdating()
    {
        // Any one condition is enough, so a single empty cache forces both caches to be
        // re-requested.
        return !CacheL.IsCacheValid() || !CacheTRP.IsCacheValid() || HasExpired();
    }
    
    public void UpdateCaches()
    {
        if(!NeedsUpdating())
        {
            return;
        }

        if (m_waitForCacheTimeout != null)
        {
            // Leaderboard cache request already in progress
            return;
        }

        // Set timeout
        m_waitForCacheTimeout = new Timeout(RefreshCacheTime);

        // Attach events
        LeaderboardsCache.OnCacheReady += LeaderboardsUpdated;
        // Handlers are attached before the requests go out, so a ready event raised during
        // GetLeaderboards is not missed.
        TopRankedPlayersCache.OnCacheReady += TopRankedUpdated;
        LeaderboardsCache.OnCacheFailure += CacheFailure;
        TopRankedPlayersCache.OnCacheFailure += CacheFailure;

        // Wait for leaderboard caches
        m_signalWatcher = new SignalWatcher();
        StartCoroutine(WaitForCaches());

        // Request leaderboards from server
        LeaderboardsCache.Instance.GetLeaderboards();
        TopRankedPlayersCache.Instance.GetLeaderboards();
    }

    private void OnDisable()
    {
        //Detach events
        DetachEvents();
        m_waitForCacheTimeout = null;
    }

    private void DetachEvents()
    {
        LeaderboardsCache.OnCacheReady -= LeaderboardsUpdated;
        TopRankedPlayersCache.OnCacheReady -= TopRankedUpdated;
        LeaderboardsCache.OnCacheFailure -= CacheFailure;
        TopRankedPlayersCache.OnCacheFailure -= CacheFailure;
    }

    /// <summary>
    /// Handles a failure from either cache as well as the request timeout. One failure abandons the
    /// whole refresh, and m_timeout is not reset.
    /// </summary>
    private void CacheFailure()
    {
        // Stop all coroutines
        StopAllCoroutines();

        // Detach events
        DetachEvents();

        // Clear timeout flag
        m_waitForCacheTimeout = null;
    }

    private IEnumerator WaitForCaches()
    {
        // The count of 2 is one signal per cache, raised by LeaderboardsUpdated and
        // TopRankedUpdated.
        yield return StartCoroutine(m_signalWatcher.Wait(SignalWatcherName, 2));  // Need to wait for the two lb (+tr updated)

        // Only the success path restarts the refresh interval.
        ResetTimer();

        //Detach events
        DetachEvents();
        m_waitForCacheTimeout = null;
    }

    private void LeaderboardsUpdated()
    {
        // Unsubscribing here stops a second ready event from the same cache from supplying both
        // signals.
        LeaderboardsCache.OnCacheReady -= LeaderboardsUpdated;
        m_signalWatcher.Activate(SignalWatcherName);
    }

    private void TopRankedUpdated()
    {
        TopRankedPlayersCache.OnCacheReady -= TopRankedUpdated;
        m_signalWatcher.Activate(SignalWatcherName);
    }
}
