/*
 * A ScriptableObject asset holding battle report values: a twelve-slot array of deck card IDs plus
 * summary numbers for the battle.
 */
using UnityEngine;

public class NUFBattleReportSettings : ScriptableObject
{
  public int[] DeckCardIds = new int[12];
  public int ExperienceGain;
  public string PlayerAlias;
  public int MonsterLevel;
  public int TotalCardsPlayed;
  public int TotalHealth;
  public int HealthRemaining;
  public int PerfectInteractions;
}
