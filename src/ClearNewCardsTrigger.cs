using UnityEngine;

/// <summary>
/// Both clear methods are empty, so calling ClearNewCards changes nothing.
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
	}
	
	public void ClearNewDefenseCards()
	{
	}
}
