using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class GateOnPCubedServices : MonoBehaviour
{
    public UnityEvent EventOnSuccess;

    public List<string> TriggersIfSuccess = new List<string>();

    public bool IgnoreNUF = false;
    
    private bool m_waitingForConnection = false;
    private float m_waitForConnectionTime = 0;

    /// <summary>
    /// Reset so a reused object does not resume a previous wait.
    /// </summary>
    void Awake()
    {
        m_waitingForConnection = false;
        m_waitForConnectionTime = 0f;
    }

	// Update is called once per frame
	void Update () 
    {
        if (m_waitingForConnection)
        {
            // Success is checked before the timeout, so a connection arriving on the last frame
            // still continues the flow.
            if (PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
            {
                ContinueFlow();

                // Turn off connection requirement processing
                m_waitingForConnection = false;

                // close popup
                PopupHandler.HideLoadingPopup();
            }
            else if (m_waitForConnectionTime == 0f || (Time.realtimeSinceStartup - m_waitForConnectionTime >= 30.0f))
            {
                // Turn off connection requirement processing
                m_waitingForConnection = false;
                
                // Give the player an appropriate error message
                if (PersistentObjectComponent<OnlineState>.Instance.IsUserBanned)
                {
                    PopupHandler.ShowErrorMessage(ErrorType.UserBanned, null);
                }
                else if (!PersistentObjectComponent<OnlineState>.Instance.IsPCubedLoggedIn())
                {
                    PopupHandler.ShowErrorMessage(ErrorType.CannotConnectPCubedLogin, null);
                }
                else if (!PersistentObjectComponent<OnlineState>.Instance.IsPayloadLoaded())
                {
                    PopupHandler.ShowErrorMessage(ErrorType.CannotConnectNoPayload, null);
                }
                else if (!PersistentObjectComponent<OnlineState>.Instance.IsLeaderboardAnnouncementReceived())
                {
                    PopupHandler.ShowErrorMessage(ErrorType.CannotConnectNoLeaderboardAnnouncement, null);
                }
                else
                {
                    PopupHandler.ShowErrorMessage(ErrorType.CannotConnectTimeout, null);
                }
            }
        }
	}

    public void Gate()
    {
        // Players who have not finished NUF skip the online requirement unless IgnoreNUF is set.
        if (!IgnoreNUF && !Profile.PlayerProfile.NUF.NUFCompleted)
        {
            ContinueFlow();
        }
        else if (PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
        {
            // refresh data
            MCTPCubedManager.PCubedRefreshServices();

            // continue flow 
            ContinueFlow();
        }
        else
        {
            // Reequire connection first!
            m_waitingForConnection = true;
            // Real time is recorded so the 30-second limit in Update is measured from here.
            m_waitForConnectionTime = Time.realtimeSinceStartup;

            // wait for success by waiting for player to be logged in to PCubed and refresh services / get latest payload etc
            PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");

            // If we're logged in - re-request services and payload
            if (PersistentObjectComponent<MCTPCubedManager>.Instance.LoggedIn)
            {
                // refresh data
                MCTPCubedManager.PCubedRefreshServices();
            }
            // otherwise keep waiting - we should have an internet connection but login may have failed and we may be re-trying (logging on is not
            // dependant on an Internet connection)
        }
    }

    public void ContinueFlow()
    {
        // Go to the next screen etc.
        // Forward this on to the next screens
        GameObject obj = GameObject.FindGameObjectWithTag("UIRoot");
        // Without a UIRoot object the animator triggers are skipped but the success event still
        // fires.
        if (obj != null)
        {
            Animator anim = obj.GetComponent<Animator>();
            foreach (string trigger in TriggersIfSuccess)
            {
                // Triggers are set in list order on the same animator, all within one frame.
                anim.SetTrigger(trigger);
            }
        }

        // Fire off OnSuccess event
        if (EventOnSuccess != null)
        {
            EventOnSuccess.Invoke();
        }
    }
}
