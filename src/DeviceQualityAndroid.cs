/*
 * Android profile whose constructor keeps the base class default setting.
 */
using UnityEngine;

public class DeviceQualityAndroid : DeviceQuality
{   
    public DeviceQualityAndroid()
    {
    }
}
