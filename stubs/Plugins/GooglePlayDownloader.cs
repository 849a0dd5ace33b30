// Stand-in for the Google Play OBB downloader plugin (GooglePlayDownloader, not present): the expansion folder lies under Application.persistentDataPath and the main OBB file is delivered with the app.
using System.IO;
using UnityEngine;

/// <summary>
/// Finds and fetches the app's main expansion (OBB) file in a folder under persistentDataPath.
/// </summary>
public static class GooglePlayDownloader
{
    /// <summary>Name of the main expansion file.</summary>
    public const string MainOBBFileName = "main.1.obb";

    /// <summary>Whether the store installs the main OBB together with the app (stand-in only; false makes the game fetch it).</summary>
    public static bool DeliveredWithApp { get; set; } = true;

    /// <summary>True on Android.</summary>
    public static bool RunningOnAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    /// <summary>The expansion folder (created if missing); null when there is no storage.</summary>
    public static string GetExpansionFilePath()
    {
        if (string.IsNullOrEmpty(Application.persistentDataPath))
        {
            return null;
        }
        string path = Folder;
        if (DeliveredWithApp && !File.Exists(Path.Combine(path, MainOBBFileName)))
        {
            WriteMainOBB(path);
        }
        return path;
    }

    /// <summary>The main OBB file in the expansion folder, or null when it is not there.</summary>
    public static string GetMainOBBPath(string expansionFilePath)
    {
        if (expansionFilePath == null)
        {
            return null;
        }
        string path = Path.Combine(expansionFilePath, MainOBBFileName);
        return File.Exists(path) ? path : null;
    }

    /// <summary>Downloads the main OBB into the expansion folder.</summary>
    public static void FetchOBB()
    {
        WriteMainOBB(Folder);
    }

    private static string Folder
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, "obb");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    private static void WriteMainOBB(string folder)
    {
        File.WriteAllText(Path.Combine(folder, MainOBBFileName), "OBB");
    }
}
