/*
 * Plays a city background ambience during a battle, starting one second after Start and stopping
 * on either game-over event. Train sounds play only while the ambience is enabled. Start
 * subscribes StopAmbience to the controller's win and lose events, and StopAmbience removes both
 * subscriptions.
 */
using UnityEngine;



public class AudioCityAmbience : MonoBehaviour
{
    private bool m_enabled = false;

    private Audio.IPlayingAudioEvent m_ambience;

    void Start()
    {
        var gameContext = GameContext.Instance;
        if (gameContext != null)
        {
            gameContext.Controller.OnGameOverWinEvent += StopAmbience;
            gameContext.Controller.OnGameOverLoseEvent += StopAmbience;

            // Invoke looks the method up by its name, so renaming StartAmbience breaks this string
            // silently.
            Invoke("StartAmbience", 1.0f);
        }
    }

    public void StartAmbience()
    {
        m_enabled = true;

        // This guard keeps a second call from starting a second looping instance.
        if (m_ambience == null)
        {
            m_ambience = AudioManager.Instance.PlaySFX("BattleAudio:SFX/Battle/Ambience/City Background");
        }
    }

    public void StopAmbience()
    {
        m_enabled = false;

        if (m_ambience != null)
        {
            // The instance is cleared after stopping, so a later StartAmbience can start a fresh
            // one.
            m_ambience.Stop(true);
            m_ambience = null;
        }

        var gameContext = GameContext.Instance;
        if (gameContext != null)
        {
            gameContext.Controller.OnGameOverWinEvent -= StopAmbience;
            gameContext.Controller.OnGameOverLoseEvent -= StopAmbience;
        }
    }

    public void PlayTrainRight()
    {
        if (!m_enabled)
            return;

        // The only difference between the two train calls is this parameter: 0 for right and 1 for
        // left.
        AudioManager.Instance.PlaySFXWithParameter("BattleAudio:SFX/Battle/Ambience/Train", 0);
    }

    public void PlayTrainLeft()
    {
        if (!m_enabled)
            return;

        AudioManager.Instance.PlaySFXWithParameter("BattleAudio:SFX/Battle/Ambience/Train", 1);
    }
}
