using UnityEngine;

/// <summary>
/// A wall-clock timer: expires once its length has passed since it was last started.
/// </summary>
public class Timeout
{
    private float m_seconds;
    private float m_startTime;

    /// <summary>
    /// Starts a timer of the given length now.
    /// </summary>
    public Timeout(float seconds)
    {
        SetTimeout(seconds);
    }

    /// <summary>
    /// True once the length has passed since the last start.
    /// </summary>
    public bool HasExpired()
    {
        return Time.realtimeSinceStartup - m_startTime >= m_seconds;
    }

    /// <summary>
    /// Restarts the timer from now.
    /// </summary>
    public void SaveTime()
    {
        m_startTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Gives the timer a new length and restarts it from now.
    /// </summary>
    public void SetTimeout(float seconds)
    {
        m_seconds = seconds;
        SaveTime();
    }
}
