/*
 * Persistent component that lazily creates a DeviceQualityAndroid, applies its quality level once
 * and exposes its setting as flags. IsLowRes and IsHighRes call Initialise themselves, so they
 * work even before Awake in edit mode. UseAsyncLoading and AllowScreenshots do not, and need
 * Initialise to have run first. Includes a string-array Find extension.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DeviceQualityManager : PersistentObjectComponent<DeviceQualityManager>
{
    public const float NoScaleFactor = 0.0f;  // always return 0 for game canvas scale factor to trigger auto scaling

    private DeviceQuality DeviceQuality { get; set; }
    
    void Awake()
    {
		Initialise();
    }

    private void Initialise()
    {

        // Guarded so the platform quality level is applied only once per manager instance.
        if (DeviceQuality == null)
        {
            DeviceQuality = new DeviceQualityAndroid();
            DeviceQuality.SetupPlatform();
        }
    }

    public bool IsLowRes
    {
        get
        {
            Initialise();
            return DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.LowResQuality;
        }
    }

    public bool IsHighRes
    {
        get
        {
            Initialise();
            return DeviceQuality.CurrentQualitySetting.UnityQualitySetting == DeviceQuality.HighResQuality;
        }
    }

    public bool UseAsyncLoading
    {
        get
        {
            return (DeviceQuality.CurrentQualitySetting.LoadingType == global::DeviceQuality.LoadingType.Async);
        }
    }

    public bool AllowScreenshots
    {
        get
        {
            return DeviceQuality.CurrentQualitySetting.AllowScreenshots;
        }
    }
}

public static class QualitySettingsNameFinder
{
	/// <summary>
	/// Uses string ==, an exact case-sensitive comparison; the first match wins, and no match gives
	/// -1.
	/// </summary>
	public static int Find(this string[] names, string name)
	{
		for(int i = 0; i < names.Length; i++)
		{
			if (names[i] == name)
			{
				return i;
			}
		}
		return -1;
	}
}
