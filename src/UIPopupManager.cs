/*
 * Keeps a static table of popups by GameObject name, filled in Start from every PopupOnTop under
 * UIRoot's popup container, including inactive ones. Popups are shown or hidden by name, and these
 * calls only work after Start has built the table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIPopupManager gives static access to the popups. Example of how to use:
/// 
/// UIPopupManager.ShowPopup("PopupName1");
/// 
/// </summary>
[RequireComponent (typeof(UIRoot))]
public class UIPopupManager : MonoBehaviour
{
	static Dictionary<string, PopupOnTop> Popups;

	void Start()
	{	
		UIPopupManager.Popups = new Dictionary<string, PopupOnTop>();

		var uiRoot = GetComponent<UIRoot>();
		var popupComponents = uiRoot.Popups.GetComponentsInChildren<PopupOnTop>(true);
		foreach (var popup in popupComponents)
		{
			// When two popups share a name, the one found last wins.
			UIPopupManager.Popups[popup.gameObject.name] = popup;
		}
	}

	public static void ShowPopup(string popupName)
	{
		// A name missing from the table throws KeyNotFoundException, so the null check only
		// catches a destroyed popup.
		var popup = Popups[popupName];
		if (popup == null)
		{
			return;
		}
		popup.Show();
	}

	public static void ClosePopup(string popupName)
	{
		PopupOnTop popup = Popups[popupName];
		if (popup == null)
		{
			return;
		}
		popup.Hide();
	}

	public static void CloseAllPopups()
	{
		foreach (var popup in Popups.Values)
		{
			popup.Hide();
		}
	}
}
