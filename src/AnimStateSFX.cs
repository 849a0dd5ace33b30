/*
 * Plays a sound when an animator state is entered and can stop it when the state exits. The event
 * is either a full path beginning "SFX/" or EventPath joined to AudioEvent. When the Animator's
 * object has an AnimPersistSFX, the newest sound is stored there, so a later state can stop it
 * before starting its own.
 */
using UnityEngine;

public class AnimStateSFX : StateMachineBehaviour
{    
    [System.NonSerialized]
    public string EventPath;
    public string AudioEvent;
    public bool StopOnExit;

    [Tooltip("Requires a AnimPersistSFX component on the Animator object")]
    public bool StopExistingSFX;

    bool m_globalPath;
    Audio.IPlayingAudioEvent m_playingEvent;

    void OnEnable()
    {
        if(!string.IsNullOrEmpty(AudioEvent))
        {
            // m_globalPath is worked out once here, so changing AudioEvent later does not switch
            // between the two ways of building the path.
            m_globalPath = AudioEvent.StartsWith("SFX/");
        }
    }

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        AnimPersistSFX animPersist = animator.GetComponent<AnimPersistSFX>();
        // Stops whichever sound any state on this Animator last stored, not just one started by
        // this behaviour.
        if(StopExistingSFX && animPersist != null && animPersist.AnimStatePlayingSFX != null)
        {
            animPersist.AnimStatePlayingSFX.Stop(false);
        }

        // If neither branch plays anything, m_playingEvent keeps the sound from the previous
        // entry, and OnStateExit may stop that one.
        if (m_globalPath)
        {
            m_playingEvent = AudioManager.Instance.PlaySFX(AudioEvent);
        }
        else if(!string.IsNullOrEmpty(EventPath))
        {            
            m_playingEvent = AudioManager.Instance.PlaySFX(EventPath + AudioEvent);
        }

        if(animPersist != null && m_playingEvent != null)
        {
            animPersist.AnimStatePlayingSFX = m_playingEvent;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (StopOnExit && m_playingEvent != null)
        {
            m_playingEvent.Stop(false);
        }
    }
}
