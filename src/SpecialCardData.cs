/*
 * Stores card ID lists, edited in the Inspector, for cards kept out of gacha draws and cards
 * marked limited edition; DefenseCardData reads the defense lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialCardData : ScriptableObject
{
	[Header("Gatcha Exclusions")]
	[Tooltip("Attack cards to not Gatcha")]
	public List<int> ExcludedAttackCards = new List<int>();

	[Tooltip("Defense cards to not Gatcha")]
	public List<int> ExcludedDefenseCards = new List<int>();

	[Header("Limited Edition Cards")]
	[Tooltip("Limited Attack cards")]
	public List<int> LimitedEditionAttackCards = new List<int>();

	[Tooltip("Limited Attack cards")]
	public List<int> LimitedEditionDefenseCards = new List<int>();

}
