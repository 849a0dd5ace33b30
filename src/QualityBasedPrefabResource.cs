/*
 * Serializable pair of high-res and low-res ResourcesObject entries. Every accessor picks LowRes
 * when the game is playing and DeviceQualityManager reports low res, or whenever ForceLowRes is
 * set; otherwise it picks HighRes. Outside play mode the && stops before
 * DeviceQualityManager.Instance is touched, so only ForceLowRes can select LowRes.
 */
using System;
using UnityEngine;

[Serializable]
public class QualityBasedPrefabResource
{
    public ResourcesObject HighRes = null;
    public ResourcesObject LowRes = null;

    /// <summary>
    /// Both entries start non-null, so the accessors can call into them.
    /// </summary>
    public QualityBasedPrefabResource()
    {
        HighRes = new ResourcesObject();
        LowRes = new ResourcesObject();
    }

    public T LoadAs<T>() where T : UnityEngine.Object
    {
        if ((Application.isPlaying && PersistentObjectComponent<DeviceQualityManager>.Instance.IsLowRes) ||
            Profile.PlayerSettings.Instance.Config.ForceLowRes)
        {
            return LowRes.LoadAs<T>(true);
        }
        else
        {
            return HighRes.LoadAs<T>(true);
        }
    }

    public bool IsValid()
    {
        if ((Application.isPlaying && PersistentObjectComponent<DeviceQualityManager>.Instance.IsLowRes) ||
            Profile.PlayerSettings.Instance.Config.ForceLowRes)
        {
            return LowRes.IsValid();
        }
        else
        {
            return HighRes.IsValid();
        }
    }

    public String ResourcePath
    {
        get
        {
            if ((Application.isPlaying && PersistentObjectComponent<DeviceQualityManager>.Instance.IsLowRes) ||
                Profile.PlayerSettings.Instance.Config.ForceLowRes)
            {
                return LowRes.ResourcePath;
            }
            else
            {
                return HighRes.ResourcePath;
            }
        }
    }
}
