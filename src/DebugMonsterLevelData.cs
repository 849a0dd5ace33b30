/*
 * Pairs a monster id with a level amount for the profile debug buttons.
 */
using Data;
using UnityEngine;

public class DebugMonsterLevelData : MonoBehaviour
{
	public MonsterID Monster;
	public int Amount;
}
