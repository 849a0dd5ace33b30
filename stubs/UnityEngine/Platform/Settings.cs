// Stand-in for UnityEngine.Screen, QualitySettings, RenderSettings and the enums RuntimePlatform, SystemLanguage, Space, HideFlags (engine not present): plain settable values.
using System;

namespace UnityEngine
{
    /// <summary>The device screen: plain values, 1280x720 by default.</summary>
    public static class Screen
    {
        /// <summary>Width in pixels (settable by the start or a test).</summary>
        public static int width { get; set; } = 1280;

        /// <summary>Height in pixels (settable by the start or a test).</summary>
        public static int height { get; set; } = 720;
    }

    /// <summary>The project's quality levels (Unity's default six) and the current one.</summary>
    public static class QualitySettings
    {
        private static readonly string[] s_names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        private static int s_level = 3;

        /// <summary>Names of the quality levels, lowest first.</summary>
        public static string[] names
        {
            get { return (string[])s_names.Clone(); }
        }

        /// <summary>Index of the current level.</summary>
        public static int GetQualityLevel()
        {
            return s_level;
        }

        /// <summary>Makes the level at index current (out-of-range indexes are clamped).</summary>
        public static void SetQualityLevel(int index)
        {
            s_level = Mathf.Clamp(index, 0, s_names.Length - 1);
        }
    }

    /// <summary>Scene lighting values.</summary>
    public static class RenderSettings
    {
        /// <summary>Ambient light colour.</summary>
        public static Color ambientLight { get; set; }
    }

    /// <summary>The platform the player runs on (Unity's numbering).</summary>
    public enum RuntimePlatform
    {
        /// <summary>Editor on macOS.</summary>
        OSXEditor = 0,

        /// <summary>Player on macOS.</summary>
        OSXPlayer = 1,

        /// <summary>Player on Windows.</summary>
        WindowsPlayer = 2,

        /// <summary>Editor on Windows.</summary>
        WindowsEditor = 7,

        /// <summary>Player on iOS.</summary>
        IPhonePlayer = 8,

        /// <summary>Player on Android.</summary>
        Android = 11,
    }

    /// <summary>The device language (Unity's numbering).</summary>
    public enum SystemLanguage
    {
        /// <summary>English.</summary>
        English = 10,

        /// <summary>Not known.</summary>
        Unknown = 42,
    }

    /// <summary>Frame of reference for transform moves.</summary>
    public enum Space
    {
        /// <summary>World axes.</summary>
        World = 0,

        /// <summary>The object's own axes.</summary>
        Self = 1,
    }

    /// <summary>How an object is kept and shown by the editor.</summary>
    [Flags]
    public enum HideFlags
    {
        /// <summary>Normal object.</summary>
        None = 0,

        /// <summary>Hidden in the hierarchy.</summary>
        HideInHierarchy = 1,

        /// <summary>Hidden in the inspector.</summary>
        HideInInspector = 2,

        /// <summary>Not saved with the scene in the editor.</summary>
        DontSaveInEditor = 4,

        /// <summary>Not editable in the inspector.</summary>
        NotEditable = 8,

        /// <summary>Not saved in a build.</summary>
        DontSaveInBuild = 16,

        /// <summary>Not unloaded by UnloadUnusedAssets.</summary>
        DontUnloadUnusedAsset = 32,

        /// <summary>Never saved, never unloaded.</summary>
        DontSave = 52,
    }
}
