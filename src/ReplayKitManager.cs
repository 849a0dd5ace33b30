using Profile;

/// <summary>
/// Interfaces with the Unity ReplayKit native app layer
/// Note: This will need to change if the way the feature functionality changes.
/// 
/// NOTE: don't use ReplayKitEnabled in code, use ReplayKitAvailable (Hardware) && ReplayKitEnabled (User Setting)
///       basically, if you have options open, use ReplayKitAvailable. If you're checking for button availability or record then use ReplayKitEnabled.
/// 
/// </summary>
public class ReplayKitManager : PersistentObjectComponent<ReplayKitManager>
{
    bool m_isAudioMuted = false;
    bool m_isMusicMuted = false;

    public delegate void OnRecordFailure();

    /// <summary>
    /// True if ReplayKit is available on the platform (hardware)
    /// if you're checking with the intedtion of showing an option to the user, use this
    /// </summary>
    public bool ReplayKitAvailable
    {
        // Hardware availability is hard-wired to false, so anything gated on it, such as
        // ReplayKitShare, stays hidden.
        get
        {
            return false;
        }
    }

    /// <summary>
    /// true if Replaykit is available and enabled
    /// if you're checking with the intention of enabling/disabling the record button during a game, use this
    /// </summary>
    public bool ReplayKitEnabled
    {
        // Needs all three: the session setting, auto-record turned on, and the NUF completed. It
        // does not check ReplayKitAvailable.
        get
        {
            if (!PlayerProfile.Session.ReplayKitEnabled)
            {
                return false;
            }

            if (!PlayerProfile.Session.ReplayKitAutoRecordOn)
            {
                return false;
            }

            if (!PlayerProfile.NUF.NUFCompleted)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// True if the preview has been captured, and is available for viewing.
    /// </summary>
    public bool PreviewAvailable { get; private set; }

    /// <summary>
    /// True if recording is currently enabled
    /// </summary>
    public bool RecordingEnabled { get; private set; }

    private void Start()
    {

    }

    /// <summary>
    /// Static with this attribute so native code can invoke it. A failure turns auto-record off for
    /// the session, which also disables ReplayKitEnabled.
    /// </summary>
    [MonoPInvokeCallback(typeof(OnRecordFailure))]
    private static void OnRecordFailCallback()
    {
        PlayerProfile.Session.ReplayKitAutoRecordOn = false;
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// Starts recording, has no effect if not available or record not enabled
    /// </summary>
    public void StartRecording()
    {
        if (!ReplayKitEnabled)
        {
            return;
        }

    }

    /// <summary>
    /// Stops recording
    /// </summary>
    public void StopRecording()
    {
        if (!ReplayKitEnabled)
        {
            return;
        }

        // Stopping a recording marks a preview as ready; DisplayRecording and DiscardRecording
        // consume it.
        PreviewAvailable = true;
    }

    /// <summary>
    /// Displays the recording, has no effect if preview not available or ReplayKit not available
    /// </summary>
    public void DisplayRecording()
    {
        if (!ReplayKitEnabled)
        {
            return;
        }

        PreviewAvailable = false;
    }

    /// <summary>
    /// Discards the current recording by disabling the preview
    /// </summary>
    public void DiscardRecording()
    {
        if (!ReplayKitEnabled)
        {
            return;
        }

        PreviewAvailable = false;
    }

    /// <summary>
    /// Sets if recording is enabled globally
    /// </summary>
    /// <param name="enabled"></param>
    public void ToggleRecordingEnabled(bool enabled)
    {
        // This writes only the auto-record flag; the separate ReplayKitEnabled session setting is
        // left as it is.
        PlayerProfile.Session.ReplayKitAutoRecordOn = enabled;
    }

    private void OnStartRecording()
    {
    }

    private void OnStopRecording()
    {
    }

    private void OnPreviewAvailable()
    {
    }

    private void OnPreviewFinished()
    {
        //we currently auto-discard when preview is finished. 
        //if tweaking for sharing, change this method to just clear the preview flag and not call discard
        DiscardRecording();
    }
}
