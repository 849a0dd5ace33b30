/*
 * Destroys its GameObject once the referenced particle system has played and then stopped, raising
 * OnParticleSystemDestroyed with that system just before. Update must first see the system running
 * to set IsAwake, so a system that never plays is never destroyed. IsAliveFired limits the event
 * to one firing.
 */
using UnityEngine;

public class AutoDestroyParticleSystem : MonoBehaviour
{
    public ParticleSystem ParticleSystem;

    private bool IsAliveFired
    {
        get;
        set;
    }

    private bool IsAwake
    {
        get;
        set;
    }

    public event ParticleSystemEvent OnParticleSystemDestroyed;

    private void Awake()
    {
        IsAliveFired = false;
        IsAwake = false;
    }

    private void DestroyParticleSystem()
    {
        if (OnParticleSystemDestroyed != null)
        {
            OnParticleSystemDestroyed(ParticleSystem);
        }
        Destroy(gameObject);
    }

    private void Update()
    {
        if (ParticleSystem == null)
        {
            return;
        }

        if (!ParticleSystem.isStopped && !IsAwake)
        {
            IsAwake = true;
        }

        if (ParticleSystem.isStopped && !IsAliveFired && IsAwake)
        {
            DestroyParticleSystem();
            IsAliveFired = true;
        }

    }

    public delegate void ParticleSystemEvent(ParticleSystem system);
}
