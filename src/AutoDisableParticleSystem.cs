/*
 * Watches the particle system the same way as AutoDestroyParticleSystem but deactivates Parent
 * instead. OnEnable clears both flags, so each time this component is re-enabled it waits for a
 * fresh play before firing again.
 */
using UnityEngine;

public class AutoDisableParticleSystem : MonoBehaviour
{
    public ParticleSystem ParticleSystem;
    public GameObject Parent;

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

    private void OnEnable()
    {
        IsAliveFired = false;
        IsAwake = false;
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
            Parent.SetActive(false);
            IsAliveFired = true;
        }

    }
}
