/*
 * Abstract base holding one platform's quality profile: game and UI scale factors, the name of a
 * Unity quality level, the loading mode and screenshot permission. The constructor starts each
 * instance on PlatformQualitySetting.Default, and subclasses can replace it through the protected
 * setter. SetupPlatform looks the level name up in QualitySettings.names and applies it only when
 * found.
 */
using UnityEngine;

public abstract class DeviceQuality
{
    public const string LowResQuality = "Fastest";
    public const string HighResQuality = "Good";

    public enum LoadingType
    {
        Async,
        Sync
    }

    public class PlatformQualitySetting
    {
        public PlatformQualitySetting(float gameScale, float uiScale, string qual, LoadingType loadingType, bool allowScreenshots = true)
        {
            GameScaleFactor = gameScale;
            UIScaleFactor = uiScale;
            UnityQualitySetting = qual;    
            LoadingType = loadingType;
            AllowScreenshots = allowScreenshots;
        }

        public float GameScaleFactor { get; private set; }
        public float UIScaleFactor   { get; private set; }
        public string UnityQualitySetting   { get; private set; }
        public LoadingType LoadingType { get; private set; }
        public bool AllowScreenshots { get; private set; }
		
        /// <summary>
        /// Zero scale factors, the "Good" level and async loading; screenshots are allowed through
        /// the optional parameter's default.
        /// </summary>
        public static readonly PlatformQualitySetting Default  = new PlatformQualitySetting(0.0f, 0.0f, HighResQuality, LoadingType.Async);
    }

    public PlatformQualitySetting CurrentQualitySetting { get; protected set; }

    public DeviceQuality()
    {
        CurrentQualitySetting = PlatformQualitySetting.Default;
    }

    public void SetupPlatform()
    {
		// Find returns -1 for an unknown name; the current quality level then stays unchanged and
		// nothing is logged.
		int index = QualitySettings.names.Find(CurrentQualitySetting.UnityQualitySetting);
		if (index >= 0)
		{
			QualitySettings.SetQualityLevel(index);
			Debug.Log("Quality setting set to " + CurrentQualitySetting.UnityQualitySetting);
		}
    }

    public void SetupGame()
    {         
        if (CurrentQualitySetting.GameScaleFactor > 0.0f)
        {
        }

    }

    public void SetupMainMenu()
    {		
        if (CurrentQualitySetting.UIScaleFactor > 0.0f)
        {
        }
    }
}
