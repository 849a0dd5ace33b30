/*
 * Drives the static element indicator's legacy Animation clips. PlayIntro picks the reverse-on or
 * reverse-off clip from ElementManager's reversed state. When ElementClashAnimEvents reports the
 * clash finished, the same clip is replayed and the outro is queued.
 */
using UnityEngine;

public class ElementClashStaticAnim : MonoBehaviour {

    private Animation m_animation;
    public ElementClashAnimEvents ElementClashAnimEvents;
    /// <summary>
    /// Remembers the state PlayIntro saw, so the finish handler matches it even if the buff changes
    /// meanwhile.
    /// </summary>
    private bool m_isReversed = false;

    void Awake()
    {
        m_animation = GetComponent<Animation>();
    }

    void Start()
    {
        ElementClashAnimEvents.OnElementClashAnimFinished += OnElementClashFinished;
    }

    void OnDisable()
    {
        ElementClashAnimEvents.OnElementClashAnimFinished -= OnElementClashFinished;
    }

    void OnElementClashFinished()
    {
        if (!m_isReversed)
        {
            PlayReverseOff();
        }
        else
        {
            PlayReverseOn();
        }
        PlayOutro();
    }

    public void PlayIntro()
    {
        if (!GameContext.Instance.ElementManager.AreElementsReversed)
        {
            PlayReverseOff();
            m_isReversed = false;
        }
        else
        {
            PlayReverseOn();
            m_isReversed = true;
        }
        // Queued in the default mode, the intro waits for the reverse clip, which PlayNow started
        // at once.
        m_animation.PlayQueued("element_indicator_static_intro");
    }

    public void PlayOutro()
    {
        m_animation.PlayQueued("element_indicator_static_outro");
    }

    public void PlayReverseOn()
    {
        m_animation.PlayQueued("element_indicator_static_reverse_on", QueueMode.PlayNow);
    }

    public void PlayReverseOff()
    {
        m_animation.PlayQueued("element_indicator_static_reverse_off", QueueMode.PlayNow);
    }
	
}
