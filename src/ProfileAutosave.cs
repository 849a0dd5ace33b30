/*
 * Keeps a persistent component across scene loads that saves the whole profile whenever the app is
 * paused, loses focus or quits; regaining focus instead asks Energy to check its timer.
 */
using UnityEngine;


using Profile;

using MelriLor.Core;
using MelriLor.Core.Storage;

/// <summary>
/// Performs sensitive game state accounting - deducting energy, resources, etc
/// </summary>
public class ProfileAutosave : PersistentObjectComponent<ProfileAutosave>
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            PlayerProfile.Save();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            PlayerProfile.Save();
        }
        else
        {
            PlayerProfile.Energy.CheckTimer(true);
        }
    }

    void OnApplicationQuit()
    {
        PlayerProfile.Save();
    }
}
