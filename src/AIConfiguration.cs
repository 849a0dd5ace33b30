using System;
using UnityEngine;

/// <summary>
/// Represents a named AI configuration with a base and a maximum chance
/// and a list of attached conditions.
/// </summary>
[Serializable]
public class AIConfiguration
{
	public string Name;
	/// <summary>
	/// Range only limits the inspector slider. Nothing here keeps BaseChance at or below MaxChance.
	/// </summary>
	[Range(0f, 1f)] public float BaseChance;
	[Range(0f, 1f)] public float MaxChance;

	/// <summary>
	/// A list of conditions attached to this AI configuration.
	/// </summary>
	public AICondition[] Conditions;
};

/// <summary>
/// Represents a condition that can be attached to an AI configuration.
/// </summary>
[Serializable]
public class AICondition
{
	public string Description;
	public int Points;
	public string FunctionName;
};
