/*
 * A ScriptableObject asset configuring a battle: twelve defense card IDs, twelve attack card sort
 * rules, rarity and interaction multipliers, rewards, the first turn and feature toggles.
 */
using UnityEngine;
using System.Collections.Generic;

public class NUFBattleSettings : ScriptableObject
{
  public int[] DefenseCards = new int[12];
  public NUFCardSortRule[] AttackCards = new NUFCardSortRule[12];

  public int CityHealth;
  public float BronzeRarityMultiplier;
  public float SilverRarityMultiplier;
  public float GoldRarityMultiplier;
  public float DiamondRarityMultiplier;
  public float InteractionBuffMultiplier;
  public TurnController.Turn FirstTurn;
  public int VirtualCurrencyReward;
  public int ExperienceReward;
  public bool AllowCriticals;
  public bool AllowMegazone;
  public bool AllowFastForward;
  public bool ShowPopulation;

  /// <summary>
  /// Reorders the given attack card IDs in place by the AttackCards rules. FindCards shuffles the
  /// list and removes the IDs it picks, so the list is cleared and refilled with the result. The
  /// result has one entry per rule, may contain -1 for slots no card fitted, and drops cards beyond
  /// the rule count.
  /// </summary>
  public void SortAttackCards(List<int> unsorted)
  {
    List<int> sorted = NUFCardSortRuleUtilities.FindCards(AttackCards, unsorted, true, null); 
    unsorted.Clear();
    unsorted.AddRange(sorted);
  }
}
