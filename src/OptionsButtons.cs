/*
 * Drives the options menu buttons. While enabled it follows network state and makes online-only
 * buttons interactable only when online; iOS-only objects are hidden on every enable. A more-games
 * tap creates one web view, shows it if it loads and releases it on close or failure; the other
 * handlers open fixed external addresses.
 */
using MelriLor.Core;
using System;
using UnityEngine;

public class OptionsButtons : MonoBehaviour
{
	public UnityEngine.UI.Button[] OnlineOnlyButtons;
	public GameObject[] IOSOnlyButtons;
	private WebView m_moreGames;

	void OnEnable ()
	{
		foreach(GameObject deleteObject in IOSOnlyButtons)
		{
			deleteObject.SetActive(false);
		}

		NetworkState.NetworkStateChanged += RefreshOnlineButtons;
		// Applied now with the current state so the buttons are right before any change arrives.
		RefreshOnlineButtons(NetworkState.CurrentState);
	}

	void OnDisable()
	{
		NetworkState.NetworkStateChanged -= RefreshOnlineButtons;
	}

	void RefreshOnlineButtons(NetworkState.Status status)
	{
		bool isOnline = (status == NetworkState.Status.Online);

		foreach(var button in OnlineOnlyButtons)
		{
			button.interactable = isOnline;
		}
	}

	public void MoreGamesOnClick()
	{
		// A view already loading or open blocks a second one.
		if(m_moreGames == null)
		{
			m_moreGames = new WebView("CrossClose.png");
			m_moreGames.WebViewLoaded += OnMoreGamesLoaded;
			m_moreGames.WebViewClosed += OnMoreGamesClosed;
			m_moreGames.Load(new Uri("http://mg.games.example/moregames/play?games=MCT"));
		}
	}

	void OnMoreGamesLoaded(bool success)
	{
		// On a failed load the view is not shown and is released, so a later tap can try again.
		if(!success)
		{
			OnMoreGamesClosed();
			return;
		}

		m_moreGames.Show();
	}

	void OnMoreGamesClosed()
	{
		if(m_moreGames != null)
		{
			// Handlers are removed before release so the hidden view can't call back here; the
			// null check makes repeat calls do nothing.
			m_moreGames.WebViewLoaded -= OnMoreGamesLoaded;
			m_moreGames.WebViewClosed -= OnMoreGamesClosed;
			m_moreGames.Hide();
			m_moreGames = null;
		}
	}

	public void SupportOnClick()
	{
		Application.OpenURL("mailto:support@games.example");
	}

	public void LanriVikOnClick()
	{
		Application.OpenURL("https://www.facebook.com/000000000000000");
	}
}
