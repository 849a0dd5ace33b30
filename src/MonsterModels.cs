/*
 * Serializable per-monster battle assets: the quality-based battle model prefab, megazone
 * interaction sequences for the regular and provoked cases, and megazone aura and attack effect
 * resources.
 */
using System;
using UnityEngine;

[Serializable]
public class MonsterModels
{
	// Battle
	public QualityBasedPrefabResource BattleModel = null;
	
	public InteractionSequence RegularMegazoneSequence = null;
	public InteractionSequence ProvokedMegazoneSequence = null;
	
	public MonsterMegazoneVFX MegazoneVFX = null;
}

[System.Serializable]
public class MonsterMegazoneVFX
{
	public ResourcesObject Aura;
	public ResourcesObject Attack;
}
