using UnityEngine;

/// <summary>
/// Keeps track of what scene we were last loading. Useful for triggering events when a scene loads e.g. Arcade to Menu transition on defeat area.
/// </summary>
public class SceneLoaderMemory : MonoBehaviour
{
    public static string LastScene { get; set; }
    public static string NextScene { get; set; }

    public static bool IsInBattle()
    {
        return NextScene == "Battle";
    }

    public static bool CameFromMainMenu()
    {
        return LastScene == "MainMenu";
    }

    public static void LoadMainMenuScreen()
    {
        // Menu music starts before the loading scene appears.
        PersistentObjectComponent< AudioManager>.Instance.PlayMusic( "GlobalAudio:Music/Main Theme", true );
        // LastScene is hardcoded; OnEnterMainMenu relies on this pair to detect a return from
        // battle.
        LastScene = "Battle";
        NextScene = "MainMenu";

        if (PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading) {
            Application.LoadLevelAsync("Loading");
        }
        else {
            Application.LoadLevel("Loading");
        }
    }

    public static void LoadBattleScreen()
    {
        LastScene = "MainMenu";
        NextScene = "Battle";

        if (PersistentObjectComponent<DeviceQualityManager>.Instance.UseAsyncLoading) {
            Application.LoadLevelAsync("Loading");
        }
        else {
            Application.LoadLevel("Loading");
        }
    }
}
