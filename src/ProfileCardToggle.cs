using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Checkbox form of a card that passes its on/off state to the owning container.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ProfileCardToggle : MonoBehaviour, IProfileCardChild
{
	[System.NonSerialized]
	public CardInfo CardInfo;
	
	void Start ()
	{
		Toggle toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(OnValueChanged);
	}
	
	private void OnValueChanged(bool change)
	{
		// CardInfo is public and assigned from outside, so it can be missing; the change is then
		// only logged.
		if (CardInfo != null && CardInfo.Container != null)
		{
			if (change)
			{
				CardInfo.Container.SelectCard(gameObject);
			}
			else
			{
				CardInfo.Container.DeselectCard(gameObject);
			}
		}
		else
		{
			//this is cos we want CardInfo to be a public, but it means that some users don't set it properly
			Debug.LogWarning("Missing Parent Container");
		}
	}

	public void SetCardInfo(CardInfo cardInfo)
	{
		CardInfo = cardInfo;
	}

	public void SetSelectable(bool canSelect)
	{
		Toggle toggle = GetComponent<Toggle>();
		toggle.interactable = canSelect;
	}
}
