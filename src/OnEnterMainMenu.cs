/*
 * Runs when the main menu scene wakes and turns off multi-touch input. When SceneLoaderMemory
 * shows a return from Battle, it flags the results state, updates the session counters, stops the
 * loading indicator, jumps the UI animator to the menu and schedules a profile sync. The sync
 * waits for the private user state to settle, then fires animator triggers unless the server copy
 * won a conflict.
 */
using UnityEngine;
using Profile;

public class OnEnterMainMenu : MonoBehaviour
{
    #region Properties

    public bool CameFromResults { get; set; }
    #endregion

    #region Fields

    public ShowLeaderboardExitButtons Leaderboards;
    public NUFUIFlowController NUFUIFlowController;

    public System.Action OnCameFromResults;
    #endregion

    #region Unity Methods

    void Awake()
    {
        // Disable multi-touch input.
        Input.multiTouchEnabled = false;

        GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");

        // Coming back from a battle?
        if (SceneLoaderMemory.LastScene == "Battle" && SceneLoaderMemory.NextScene == "MainMenu")
        {
            Leaderboards.CameFromResults = true;
            CameFromResults = true;
            // OnCameFromResults is invoked during Awake, so only handlers assigned before this
            // component wakes are called.
            if (OnCameFromResults != null)
            {
                OnCameFromResults();
            }
            PlayerProfile.Session.IncrementGamesPlayed();
            PlayerProfile.Session.UpdateUpsellCounters();
            Handheld.StopActivityIndicator();

            Animator animator = uiRoot.GetComponent< Animator >();

            animator.SetTrigger("battle.jumptomenu");

            //Sync our profile after the animation has a chance to play.
            Invoke("SyncProfile", 0.100f);
        }

        NUFUIFlowController.OnEnterMainMenu();
    }

    void SyncProfile()
    {
        // The callback is registered before SynchronisePrivateUserState starts the sync.
        PersistentObjectComponent<MCTPCubedManager>.Instance.FireWhenPrivateStateSynchronized(
                (bool conflictLoadServer) =>
                {
                    if (!conflictLoadServer)
                    {
                        GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");

                        Animator animator = uiRoot.GetComponent< Animator >();
                        // Offline players are also sent to the city hub before the sync_complete
                        // trigger fires.
                        if (!PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
                        {
                            animator.SetTrigger("nuf.city_hub");
                        }
                        animator.SetTrigger("sync_complete");
                    }
                }
            );
        PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState();
    }
    #endregion
}
