/*
 * Advances the controller's current event timeline when the AutoDestroyParticleSystem on this
 * object reports its particle system done. It subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class ParticlesAnimEvents : MonoBehaviour
{
    private void Awake()
    {
        AutoDestroyParticleSystem particles = GetComponent<AutoDestroyParticleSystem>();
        // Without that component on this object, nothing is subscribed and this never advances the
        // timeline.
        if (particles != null)
        {
            particles.OnParticleSystemDestroyed += OnParticleSystemDestroyed;
        }
    }

    private void OnDestroy()
    {
        AutoDestroyParticleSystem particles = GetComponent<AutoDestroyParticleSystem>();
        if (particles != null)
        {
            particles.OnParticleSystemDestroyed -= OnParticleSystemDestroyed;
        }
    }

    private void OnParticleSystemDestroyed(ParticleSystem system)
    {
        GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
    }
}
