using UnityEngine;

public class LightsQualityManager : MonoBehaviour
{
    public Color LowResAmbientLight;

    void Awake()
    {
        // adjust the color of ambient lights per device quality
        if (PersistentObjectComponent<DeviceQualityManager>.Instance.IsLowRes || Profile.PlayerSettings.Instance.Config.ForceLowRes)
        {
            RenderSettings.ambientLight = LowResAmbientLight;
        }
    }
}
