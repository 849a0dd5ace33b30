using System;
using UnityEngine;

[System.Serializable]
public class MonsterGraphics
{
	// Monster in-game models and animations
	[RuntimeResource]
	public string UIPrefab;
	
	// Profile & Monster Select UI
	public Sprite Icon;
	
	// Battle UI
	public MonsterBattlePortraits BattlePortraits;
	
	public Sprite BattlePortraitBackground;

	// City UI
	public Sprite RondelPortrait;
	public Sprite RondelPortraitLoss;
	
	// Matchmaking UI
	public Sprite MatchmakingPortrait;
}

[System.Serializable]
public class MonsterBattlePortraits
{
	public ResourcesObject Default;
	public ResourcesObject LowHP;
	public ResourcesObject Debuffed;
}
