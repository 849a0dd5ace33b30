/*
 * Drives the start screen. Awake swaps to the Halloween layout when that event is active, Start
 * resumes cross-promotion once the NUF is completed, and a tap synchronises the private user state
 * before leaving.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScreen : MonoBehaviour
{
    public GameObject DefaultScreen;
    public GameObject HalloweenScreen;

    ButtonTrigger m_buttonTrigger;

    void Awake()
    {
        m_buttonTrigger = GetComponent<ButtonTrigger>();

        if (PersistentObjectComponent<LTEManager>.Instance.LTEventName == "HalloweenTournament")
        {
            DefaultScreen.SetActive(false);
            HalloweenScreen.SetActive(true);
        }
    }

    void Start()
    {
        if (!Profile.PlayerProfile.NUF.NUFCompleted)
        {
            return;
        }

        var advertisingManager = PersistentObjectComponent<AdvertisingManager>.Instance;
        // Once cross-promotion resumes, the callback shows advertising slot 0.
        MelriLor.CrossPromo.CrossPromo.Instance.Resume(() => { advertisingManager.ShowPlayhavenSlot(0, null); });
    }

    public void OnTapToStart()
    {
        // The callback is registered before synchronisation starts. ExitStart then leaves the
        // screen only when the server reported no conflict.
        PersistentObjectComponent<MCTPCubedManager>.Instance.FireWhenPrivateStateSynchronized( ExitStart );
        PersistentObjectComponent<MCTPCubedManager>.Instance.SynchronisePrivateUserState( false );
    }

    private void ExitStart( bool conflictedServer )
    {
        if( !conflictedServer )
        {
            m_buttonTrigger.SetTrigger( "start.exit_screen" );
        }
    }
}
