using System.Collections.Generic;
using UnityEngine;

public class QualityBasedDisable : MonoBehaviour
{
    public List<Object> Objects;

    void Awake()
    {
        // destroy all game objects listed for deletion if low resolution is detected
        if (PersistentObjectComponent<DeviceQualityManager>.Instance.IsLowRes || Profile.PlayerSettings.Instance.Config.ForceLowRes)
        {
            foreach (var o in Objects)
            {
                Destroy(o);
            }
            Objects.Clear();
        }
    }
}
