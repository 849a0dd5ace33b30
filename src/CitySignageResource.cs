using System;

/// <summary>
/// Represents city signage resource.
/// </summary>
[Serializable]
public class CitySignageResource : ResourcesObject
{
    /// <summary>
    /// The type is hidden in the inspector, so it must be set by code or serialized data rather
    /// than edited by hand.
    /// </summary>
    [UnityEngine.HideInInspector]
    public SignageType Type;
}
