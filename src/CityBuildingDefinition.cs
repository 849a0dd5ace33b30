using UnityEngine;

/// <summary>
/// Defines a set of prefabs that represent the different parts of a county building (top, bottom and middle blocks). 
/// </summary>
public class CityBuildingDefinition : ScriptableObject
{
    /// <summary>
    /// Each array is chosen from at random per building, so each needs at least one entry.
    /// </summary>
    public QualityBasedPrefabResource[] BaseBlocks;
    public QualityBasedPrefabResource[] MiddleBlocks;
    public QualityBasedPrefabResource[] SpecialBlocks;
    public QualityBasedPrefabResource[] TopBlocks;
}
