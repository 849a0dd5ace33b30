/*
 * A ScriptableObject asset naming one card by ID, used to target a specific card.
 */
using UnityEngine;

public class NUFCardData : ScriptableObject
{
  public int CardID;
}
