/*
 * A ScriptableObject asset listing reward attack and defense card IDs and how many cards to give.
 */
using UnityEngine;

public class NUFFacebookRewardCards : ScriptableObject
{
  public int[] AttackCards;
  public int[] DefenseCards;
  public int NumberOfCardsToGive = 1;
}
