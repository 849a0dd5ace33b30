/*
 * Share button that deactivates itself in Awake unless ReplayKit is available and auto-record is
 * on; ShareRecording shows the recording, then stays visible only while PreviewAvailable holds.
 */
using UnityEngine;
using Profile;

public class ReplayKitShare : MonoBehaviour
{
    private void Awake()
    {        
        if (!ReplayKitManager.Instance.ReplayKitAvailable || !PlayerProfile.Session.ReplayKitAutoRecordOn)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void ShareRecording()
    {
        ReplayKitManager.Instance.DisplayRecording();
        this.gameObject.SetActive(ReplayKitManager.Instance.PreviewAvailable);
    }
}
