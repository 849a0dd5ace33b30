/*
 * A ScriptableObject asset listing the card IDs and card counts of two card packs.
 */
using UnityEngine;

public class NUFCardPackDefinition : ScriptableObject
{
  public int NumCardsInFirstCardPack;
  public int[] FirstCardPack;
  public int NumCardsInSecondCardPack;
  public int[] SecondCardPack;
}
