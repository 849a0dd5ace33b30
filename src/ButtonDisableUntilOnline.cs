/*
 * Keeps the Button non-interactable while the game is offline by following OnlineState's static
 * events from Start until OnDestroy. Start also applies the current state once, so a button that
 * starts offline is disabled without waiting for an event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonDisableUntilOnline : MonoBehaviour
{
	private void Start()
	{
		OnlineState.OnPCubedGameOffline += OnOffline;
		OnlineState.OnPCubedGameOnline += OnOnline;

		if (!PersistentObjectComponent<OnlineState>.Instance.IsGameOnline())
		{
			OnOffline();
		}
	}

	private void OnDestroy()
	{
		OnlineState.OnPCubedGameOffline -= OnOffline;
		OnlineState.OnPCubedGameOnline -= OnOnline;
	}

	private void OnOffline()
	{
		if (gameObject != null)
		{
			var button = gameObject.GetComponent<Button>();
			if (button != null)
				button.interactable = false;
		}
	}

	private void OnOnline()
	{
		var button = gameObject.GetComponent<Button>();
		if (button != null)
			button.interactable = true;
	}
}
