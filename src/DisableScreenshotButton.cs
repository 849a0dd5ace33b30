using UnityEngine;
using Data;

/**
*   @brief Class for disabling the select screenshot button on lower end android devices.
*
*/
public class DisableScreenshotButton : MonoBehaviour
{
    /// <summary>
    /// Checked on every enable, so the object hides itself as soon as it becomes active when
    /// screenshots are disallowed.
    /// </summary>
    private void OnEnable()
    {
        if (PersistentObjectComponent<DeviceQualityManager>.Instance.AllowScreenshots == false)
        {
            this.gameObject.SetActive(false);
        }
    }
}
