/*
 * Switches between two tab buttons. ShowA and ShowB swap the buttons' sibling order, their dark
 * overlays and which one takes input. With AutoRefresh, the object resets to A on enable and on
 * every attack or defense card update while enabled.
 */
using UnityEngine;

public class ToggleCards : MonoBehaviour {

	public CanvasGroup ButtonA;
	public CanvasGroup ButtonB;

	public GameObject ButtonADark;
	public GameObject ButtonBDark;

	public bool AutoRefresh = true;

	private void OnEnable()
	{
		if (AutoRefresh)
		{
			Profile.PlayerProfile.AttackCards.OnCardsUpdated += ShowA;
			Profile.PlayerProfile.DefenseCards.OnCardsUpdated += ShowA;
			ShowA();
		}
	}

	private void OnDisable()
	{
		if (AutoRefresh)
		{
			Profile.PlayerProfile.AttackCards.OnCardsUpdated -= ShowA;
			Profile.PlayerProfile.DefenseCards.OnCardsUpdated -= ShowA;
		}
	}

	public void ShowA()
	{
		if (ButtonADark != null)
		{
			ButtonADark.SetActive(false);
		}
		if (ButtonBDark != null)
		{
			ButtonBDark.SetActive(true);
		}
		
		if (ButtonA != null && ButtonB != null)
		{
			int a = ButtonA.transform.GetSiblingIndex();
			int b = ButtonB.transform.GetSiblingIndex();
		
			// The shown tab moves to the higher sibling index, so it is drawn on top, and stops
			// taking input, while the other stays clickable. For example, with a = 2 and b = 3,
			// ShowA puts A at 3 and B at 2.
			ButtonA.transform.SetSiblingIndex(Mathf.Max(a, b));
			ButtonB.transform.SetSiblingIndex(Mathf.Min(a, b));
		
			ButtonA.interactable = false;
			ButtonA.blocksRaycasts = false;
			
			ButtonB.interactable = true;
			ButtonB.blocksRaycasts = true;
		}
	}

	public void ShowB()
	{
		if (ButtonADark != null)
		{
			ButtonADark.SetActive(true);
		}
		if (ButtonBDark != null)
		{
			ButtonBDark.SetActive(false);
		}
		
		if (ButtonA != null && ButtonB != null)
		{
			int a = ButtonA.transform.GetSiblingIndex();
			int b = ButtonB.transform.GetSiblingIndex();
			
			// This mirrors ShowA: B takes the higher index and becomes non-interactive, and A
			// becomes clickable.
			ButtonA.transform.SetSiblingIndex(Mathf.Min(a,b));
			ButtonB.transform.SetSiblingIndex(Mathf.Max(a,b));
			
			ButtonA.interactable = true;
			ButtonA.blocksRaycasts = true;
			
			ButtonB.interactable = false;
			ButtonB.blocksRaycasts = false;
		}
	}
}
