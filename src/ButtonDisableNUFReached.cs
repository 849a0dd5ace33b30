/*
 * On each enable, once the player's NUF step reaches or passes NUFStepGate, this hides the object,
 * or with HideIfDisabled off makes its Button non-interactable. This script never turns either
 * back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisableNUFReached : MonoBehaviour
{
	public Profile.ProfileNUF.NUFStep NUFStepGate;
	public bool HideIfDisabled = true;

	void OnEnable ()
	{
		if (Profile.PlayerProfile.NUF.CurrentStep >= NUFStepGate)
		{
			if (HideIfDisabled)
			{
				gameObject.SetActive(false);
			}
			else
			{
				var button = GetComponent<Button>();
				if (button != null)
					button.interactable = false;
			}
		}
	}
	
}
