using UnityEngine;

/// <summary>
/// Clears the new flags of the player's attack and defence cards.
/// </summary>
public class ClearNewCardsTrigger : MonoBehaviour
{
	public void ClearNewCards()
	{
		ClearNewAttackCards();
		ClearNewDefenseCards();
	}

	public void ClearNewAttackCards()
	{
		Profile.PlayerProfile.AttackCards.NewCards.ClearAll();
	}
	
	public void ClearNewDefenseCards()
	{
		Profile.PlayerProfile.DefenseCards.NewCards.ClearAll();
	}
}
