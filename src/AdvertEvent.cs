/*
 * Runs a rewarded video flow: WatchVideo checks the network, shows a loading popup and asks the
 * advertising manager to cache a video. On success, ShowVideo checks whether more adverts may be
 * watched, plays one and blocks input. The completion callback raises OnVideoWatched and lifts the
 * shield, while Awake fills the reward label from remote config.
 */
using MelriLor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdvertEvent : MonoBehaviour
{
    /// <summary>
    /// Raised only from the completion callback handed to the advertising manager, so listeners act
    /// only after a video has been shown.
    /// </summary>
    public UnityEvent OnVideoWatched;

    #region Control

    [SerializeField]
    private Text m_rewardPCText;

    #endregion

    #region Init

    /// <summary>
    /// Unity callback
    /// </summary>
    private void Awake()
    {
        // The label is optional; without it no reward text is written.
        if (m_rewardPCText != null)
        {
            m_rewardPCText.text = string.Format("+ {0}",
                    PersistentObjectComponent<RemoteConfigManager>.Instance.ConfigGame.Video_PremiumCurrencyReward);
        }
    }

    #endregion

    #region Implementations

    public void WatchVideo()
    {
        if (NetworkState.CurrentState != NetworkState.Status.Online)
        {
            PopupHandler.ShowErrorMessage(ErrorType.NetworkStateOffline, null);

            return;
        }

        PopupHandler.ShowLoadingPopup("ID_CONNECTION_PROGRESS");

        // Cache video.
        PersistentObjectComponent<AdvertisingManager>.Instance.CacheVideo((bool isSuccessful) =>
        {
            if (isSuccessful == false)
            {
                PopupHandler.ShowErrorMessage(ErrorType.NoVideosAvailable, null);
            }
            else
            {
                // Show video.
                PopupHandler.HideLoadingPopup();

                ShowVideo();
            }
        });
    }

    /// <summary>
    /// Shows an advert video.
    /// </summary>
    private void ShowVideo()
    {
        // This allowance check runs after caching, so a cached video can still be refused with a
        // VideosWatched error.
        if (PersistentObjectComponent<AdvertisingManager>.Instance.ShouldShowVideoAdvert == false)
        {
            PopupHandler.ShowErrorMessage(ErrorType.VideosWatched, null);

            return;
        }

        if (PersistentObjectComponent<AdvertisingManager>.Instance.ShowVideo(OnWatchVideoCompleted) == false)
        {
            PopupHandler.ShowErrorMessage(ErrorType.NoVideosAvailable, null);
        }
        else
        {
            // Input stays blocked while the advert plays; OnWatchVideoCompleted is the only place
            // in this class that disables it.
            InputShield.EnableInputShield();
        }
    }
    #endregion

    private void OnWatchVideoCompleted()
    {
        if (OnVideoWatched != null)
        {
            OnVideoWatched.Invoke();
        }

        // Runs after the listeners, and also when no listener is attached.
        InputShield.DisableInputShield();
    }
}
