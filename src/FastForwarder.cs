/*
 * Switches the global Time.timeScale between 1 and FastForwardSpeed. Each change to
 * AllowFastForward or RequestFastForward re-evaluates the speed through CheckFastForward, and
 * destroying the component restores normal speed.
 */
using UnityEngine;

public class FastForwarder : MonoBehaviour
{
    private bool m_allowFastForward;
    private bool m_requestFastForward;
 
    public bool AllowFastForward
    {
        get { return m_allowFastForward; }
        set
        {
            m_allowFastForward = value;
            CheckFastForward();
        }
    }

    public bool RequestFastForward
    {
        get { return m_requestFastForward; }
        set
        {
            // Requests are ignored while not allowed. A true request also sets AutoFastForward,
            // which stays set after the request is cleared and keeps the speed up.
            if (AllowFastForward)
            {
                m_requestFastForward = value;
                if (m_requestFastForward)
                {
                    AutoFastForward = true;
                }
                CheckFastForward();
            }
        }
    }

    public float FastForwardSpeed;
    public bool AutoFastForward;

    private void FastForward()
    {
        if (AllowFastForward) Time.timeScale = FastForwardSpeed;
    }

    private void ResumeNormalSpeed()
    {
        if (Time.timeScale != 1f) Time.timeScale = 1f;
    }

    private void CheckFastForward()
    {
        NUFBattleSettings battleSettings = NUFBattleSettingsManager.Instance.BattleSettings;
        // When battle settings forbid it or ReplayKit auto-recording is on, this returns without
        // touching timeScale, leaving whatever speed was last set.
        if ((battleSettings != null && !battleSettings.AllowFastForward) || Profile.PlayerProfile.Session.ReplayKitAutoRecordOn)
        {
            return;
        }

        if (!m_allowFastForward || (!AutoFastForward && !m_requestFastForward))
        {
            ResumeNormalSpeed();
        }
        else if (AutoFastForward || m_requestFastForward)
        {
            if (m_allowFastForward)
            {
                FastForward();
            }
        }
    }

    void OnDestroy()
    {
        ResumeNormalSpeed();
    }

}
