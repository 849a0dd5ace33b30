/*
 * When enabled, starts loading: subscribes to both online-status events, caches interstitials,
 * touches the persistent objects, then runs the online check. Whichever status arrives first fires
 * the UI root's loading trigger and stops the activity indicator.
 */
using UnityEngine;

public class LoadingBootstrap : MonoBehaviour
{
	private void OnEnable()
	{
		OnlineState.OnPCubedGameOffline += OnOffline;
		OnlineState.OnPCubedGameOnline += OnOnline;

		PersistentObjectComponent<AdvertisingManager>.Instance.CacheInterstitials();

		PersistentObjects.Instance.Touch();

		PersistentObjectComponent<OnlineState>.Instance.CheckGameOnline();
	}

	private void OnOffline()
	{
		LeaveLoadingScreen();
	}

	private void OnOnline()
	{
		LeaveLoadingScreen();
	}

	private void LeaveLoadingScreen()
	{
		// Unsubscribing here makes the screen leave only once.
		OnlineState.OnPCubedGameOffline -= OnOffline;
		OnlineState.OnPCubedGameOnline -= OnOnline;

		var uiRootTag = GameObject.FindGameObjectWithTag("UIRoot");
		if (uiRootTag != null)
		{
			Animator anim = uiRootTag.GetComponent<Animator>();
			if (anim != null)
			{
				anim.SetTrigger("pcubed_loading");
			}
		}

		Handheld.StopActivityIndicator();
	}
}
