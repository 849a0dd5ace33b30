/*
 * Tracks a current difficulty for each interaction type and picks interaction assets to match it.
 * Awake first gives every value of the type enum the InitialDifficulty, so later dictionary
 * lookups by type find a key. It then loads all InteractionParams assets under the Resources path
 * "Data/Interactions". UpdateDifficulty moves a type's difficulty up after a perfect result and
 * down otherwise. GetInteractionParams filters the loaded assets by type and difficulty, falls
 * back to Easy, and returns null if that finds nothing either.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DifficultyManager : MonoBehaviour 
{
	/// <summary>
	/// Starting difficulty, set in the inspector, that Reset assigns to every interaction type.
	/// </summary>
	public Data.Difficulty InitialDifficulty;

	private InteractionParams[] Interactions { get; set; }

	private Dictionary<Data.InteractionType, Data.Difficulty> m_currentDifficulty = new Dictionary<Data.InteractionType, Data.Difficulty>();

	private void Awake()
	{
		Reset();
		Interactions = Resources.LoadAll<InteractionParams>("Data/Interactions");
	}
	
	private void Start()
	{
	}

	/// <summary>
	/// Can also be called later to put every type back to InitialDifficulty; it overwrites existing
	/// entries, so repeated calls never add duplicates.
	/// </summary>
	public void Reset()
	{
		foreach (Data.InteractionType interactionType in Enum.GetValues(typeof(Data.InteractionType)))
		{
			m_currentDifficulty[interactionType] = InitialDifficulty;
		}
	}

	/// <summary>
	/// Only a percentage of 1 or more counts as a pass; 0.99 lowers the difficulty.
	/// </summary>
	public void UpdateDifficulty(Data.InteractionType interactionType, float percentage)
	{
		if (percentage >= 1f)
		{
			IncreaseDifficulty(interactionType);
		}
		else
		{
			DecreaseDifficulty(interactionType);
		}
	}

	private void IncreaseDifficulty(Data.InteractionType interactionType)
	{
		// if already max difficulty return

		Data.Difficulty difficulty = m_currentDifficulty[interactionType];

		// Only Easy, Medium and Hard move to the next enum value; any value not listed, such as
		// VeryHard or Provoke, leaves the entry unchanged.
		switch (difficulty)
		{
			case Data.Difficulty.Easy:
			case Data.Difficulty.Medium:
			case Data.Difficulty.Hard:
				var newDifficulty = (Data.Difficulty)(difficulty + 1);
				m_currentDifficulty[interactionType] = newDifficulty;
				Debug.Log("Changed difficulty for " + interactionType.ToString() + " to " + newDifficulty.ToString());
				break;
		}
	}

	private void DecreaseDifficulty(Data.InteractionType interactionType)
	{
		// if already min difficulty return

		Data.Difficulty difficulty = m_currentDifficulty[interactionType];

		// Only Medium, Hard and VeryHard move to the previous enum value, so Easy and Provoke stay
		// where they are.
		switch (difficulty)
		{
			case Data.Difficulty.Medium:
			case Data.Difficulty.Hard:
			case Data.Difficulty.VeryHard:
				var newDifficulty = (Data.Difficulty)(difficulty - 1);
				m_currentDifficulty[interactionType] = newDifficulty;
				Debug.Log("Changed difficulty for " + interactionType.ToString() + " to " + newDifficulty.ToString());
				break;
		}
	}

	/// <summary>
	/// A passed difficulty overrides the tracked one for this lookup only and does not change it.
	/// Example: if Hard is requested and no Hard asset exists for the type, a warning is logged and
	/// Easy is tried; if that list is empty too, the caller gets null.
	/// </summary>
	public InteractionParams GetInteractionParams(Data.InteractionType interactionType, Data.Difficulty? difficulty = null)
	{
		if (difficulty == null)
		{
			// use default monster difficulty
			difficulty = m_currentDifficulty[interactionType];
		}

		List<InteractionParams> list = GetInteractions(interactionType, difficulty.Value);

		if (list.Count == 0)
		{
			Debug.LogWarning("No Interactions for " + interactionType + " and " + difficulty + " found. Trying Easy difficulty.");
			list = GetInteractions(interactionType, Data.Difficulty.Easy);

			if (list.Count == 0)
			{
				Debug.LogError("No Interactions for this Interaction Type and Difficulty found!" + interactionType + " " + difficulty);
				return null;
			}
		}

		return list.GetRandom();
	}

	/// <summary>
	/// Builds a new list on each call, skips null asset entries, and matches on both the asset's
	/// Data.Type and its Difficulty.
	/// </summary>
	private List<InteractionParams> GetInteractions(Data.InteractionType interactionType, Data.Difficulty difficulty)
	{
		List<InteractionParams> list = new List<InteractionParams>();
		
		foreach (InteractionParams param in Interactions)
		{
			if (param != null && param.Data.Type == interactionType && param.Difficulty == difficulty)
			{
				list.Add(param);
			}
		}
		
		return list;
	}
}
