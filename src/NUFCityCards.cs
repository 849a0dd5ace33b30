/*
 * A ScriptableObject asset listing available city card IDs and twelve defense card sort rules.
 */
using UnityEngine;

public class NUFCityCards : ScriptableObject
{
  public int[] AvailableCards;
  public NUFCardSortRule[] DefenseCards = new NUFCardSortRule[12];
}
