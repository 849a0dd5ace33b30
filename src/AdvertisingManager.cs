using System;
using System.Timers;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MelriLor.Advertising;
using MelriLor.Advertising.Providers.Upsight;
using MelriLor.Core;

public class AdvertisingManager : PersistentObjectComponent<AdvertisingManager>
{
	#region fields

	private Action m_onInterstitialComplete;
	private Action m_onVideoComplete;

	private bool m_isAudioMuted = false;

	private bool m_adsDisabled = false;

	private Timeout m_timeInterstitialTimeOut;

	#endregion fields

	#region properties

	public bool InterstitialAvailable
	{
		get
		{
			Interstitial currentInterstitialAd = Advertising.GetInterstitial();
			if (currentInterstitialAd == null)
				return false;

			return currentInterstitialAd.State == Interstitial.AdState.Ready;
		}
	}
	
	public bool VideoAvailable
	{
		get
		{
			Video currentVideo = Advertising.GetVideo();
			if (currentVideo == null)
				return false;

			return currentVideo.State == Video.AdState.Ready;
		}
	}

	/// <summary>
	/// Check whether we should show a video advert
	/// - We haven't reached the number of views per user session
	/// </summary>
	public bool ShouldShowVideoAdvert
	{
		get
		{
			// For example, with a limit of 3 the fourth request in a session is refused. A limit
			// of 0 blocks every video.
			if(Profile.PlayerProfile.Session.VideoAdViews >= PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.VideoAdViewLimit)
				return false;

			return true;
		}
	}
	
	/// <summary>
	/// Checks whether we should show an interstitial
	/// - Must have a connection to show an advert
	/// - The player has played enough time since the last interstitial
	/// - The player has completed the nuf
	/// </summary>
	public bool ShouldShowInterstitial
	{
		get
		{
			if(NetworkState.CurrentState != NetworkState.Status.Online)
				return false;
			if(!m_timeInterstitialTimeOut.HasExpired())
				return false;
			if(!Profile.PlayerProfile.NUF.NUFCompleted)
				return false;
			if(AdsDisabled)
				return false;

			return true;
		}
	}

	public bool AdsDisabled
	{
		get { return m_adsDisabled; }
		set { m_adsDisabled = value; }
	}
	#endregion properties

	#region methods

	private void ResetInterstitialTimeOut()
	{
		// Set the next time we can show an interstitial
		m_timeInterstitialTimeOut.SetTimeout(PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.PlayTimeBetweenInterstitialAds);
	}

	/// <summary>
	/// Called at the end of boot to cache generic interstitial ad
	/// </summary>
	public void CacheInterstitials()
	{
		Advertising.CacheInterstitial();
	}

	/// <summary>
	/// Caches ad videos through all relevant services
	/// </summary>
	public void CacheVideo(Action<bool> onVideoReady = null)
	{
		MelriLor.Advertising.Advertising.CacheVideo();

		// Caps how long CheckVideoStatus waits for a Loading video before reporting failure.
		Timeout cacheVideoTimeOut = new Timeout(15);
		
		StartCoroutine(CheckVideoStatus(onVideoReady, cacheVideoTimeOut));
	}
	
	private IEnumerator CheckVideoStatus(Action<bool> onVideoCacheFinished, Timeout timeOutPeriod)
	{
		Video ad = Advertising.GetVideo();
		
		// check for ad providers
		if(ad == null || ad.State ==  Video.AdState.Initializing)
		{
			if(onVideoCacheFinished != null)
				onVideoCacheFinished(false);
			
			yield break;
		}
		
		if(ad.State == Video.AdState.Ready)
		{
			if(onVideoCacheFinished != null)
				onVideoCacheFinished(true);
			
			yield break;
		}
		
		// Polls once per fixed update while the ad is Loading and the timeout has not expired. Any
		// other state ends the wait at once.
		while(ad.State == Video.AdState.Loading && !timeOutPeriod.HasExpired())
		{
			yield return new WaitForFixedUpdate();
		}
		
		if(ad.State == Video.AdState.Ready)
		{
			if(onVideoCacheFinished != null)
				onVideoCacheFinished(true);
			
			yield break;
		}
		
		// Reached when the timeout expired or the ad ended in a state other than Ready.
		if(onVideoCacheFinished != null)
			onVideoCacheFinished(false);
	}
	
	private void Awake()
	{
		// Ensure we cab show an interstitial if we need one when launching the app
		m_timeInterstitialTimeOut = new Timeout(0);
	}

	/// <summary>
	/// Shows interstitial
	/// </summary>
	public bool ShowInterstitial(Action onInterstitialComplete = null)
	{		
		Interstitial ad = Advertising.GetInterstitial();

		return ShowInterstitial(ad, onInterstitialComplete) ;
	}

	/// <summary>
	/// Show the interstitial based on the slot index supplied
	/// </summary>
	public bool ShowPlayhavenSlot(int slotIndex, Action onInterstitialComplete = null)
	{
		// The provider must match the Upsight type exactly. A subclass of it would not be found.
		Upsight upsightProvider = Singleton<Advertising>.Instance.Providers.Find(provider => provider.GetType() == typeof(MelriLor.Advertising.Providers.Upsight.Upsight)) as MelriLor.Advertising.Providers.Upsight.Upsight; 
		if(upsightProvider == null)
			return false;

		Interstitial ad = upsightProvider.GetInterstitialBySlotIndex(slotIndex);

		return ShowInterstitial(ad, onInterstitialComplete);

	}

	private bool ShowInterstitial(Interstitial ad, Action onInterstitialComplete = null)
	{
		if(ad != null && ShouldShowInterstitial)
		{
			// The handler is attached before Show() and detached again if Show() fails, so a
			// failed ad keeps no handler from this manager.
			ad.Finished += OnInterstitialFinished;
			
			if(ad.Show())
			{
				// The current mute state is saved before music is forced off, and
				// OnInterstitialFinished restores it. Video playback stores into the same field.
				m_isAudioMuted = PersistentObjectComponent<AudioManager>.Instance.MuteMusic;
				PersistentObjectComponent<AudioManager>.Instance.MuteMusic = true;

				m_onInterstitialComplete = onInterstitialComplete;
				
				return true;
			}
			else
				ad.Finished -= OnInterstitialFinished;
		}
		
		Debug.Log("Failed to show interstitial");
		
		return false;
	}
	
	private void OnInterstitialFinished(Interstitial ad)
	{
		if(ad != null)
		{
			ad.Finished -= OnInterstitialFinished;
			ad.Destroy();
			
			// The caller's callback runs after the ad is destroyed but before the timeout is reset
			// and music is restored.
			if(m_onInterstitialComplete != null)
				m_onInterstitialComplete();
		}
		
		// Runs even when ad is null, so the wait between interstitials restarts either way.
		ResetInterstitialTimeOut();
		
		PersistentObjectComponent<AudioManager>.Instance.MuteMusic = m_isAudioMuted;
	}

	/// <summary>
	/// Show the default video ad
	/// </summary>
	public bool ShowVideo(Action onVideoComplete = null)
	{
		Video ad = Advertising.GetVideo();
		
		if(ad != null && ShouldShowVideoAdvert)
		{
			ad.Finished += OnVideoFinished;
			
			if(ad.Show())
			{
				m_isAudioMuted = PersistentObjectComponent<AudioManager>.Instance.MuteMusic;
				PersistentObjectComponent<AudioManager>.Instance.MuteMusic = true;
				
				m_onVideoComplete = onVideoComplete;

				return true;
			}
			else
				ad.Finished -= OnVideoFinished;
		}
		
		Debug.Log("Failed to show video");
		
		return false;
	}
	
	private void OnVideoFinished(Video ad)
	{
		if(ad != null)
		{
			// The view count and the premium currency reward are applied only when the provider
			// marks the view as earned.
			if(ad.AwardUser)
			{
				// Increment the video ad view count
				Profile.PlayerProfile.Session.VideoAdViews++;

				GameReward videoReward = new GameReward(RewardType.PremiumCurrency, (int)PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Video_PremiumCurrencyReward);

				List<GameReward> rewards = new List<GameReward>();
				rewards.Add(videoReward);

				PersistentObjectComponent<RewardHandler>.Instance.AddRewards(rewards);
			}
			
			ad.Finished -= OnVideoFinished;
			ad.Destroy();
			
			if(m_onVideoComplete != null)
				m_onVideoComplete();
		}

		// Runs even when ad is null, along with restoring the music mute state.
		Profile.PlayerProfile.Session.CheckForVideoAdViewReset();
		
		PersistentObjectComponent<AudioManager>.Instance.MuteMusic = m_isAudioMuted;
	}
	#endregion methods
}
