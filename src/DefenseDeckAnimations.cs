/*
 * Uses the shared deck animations with no behaviour of its own.
 */
using UnityEngine;
public class DefenseDeckAnimations : DeckAnimations
{
}
