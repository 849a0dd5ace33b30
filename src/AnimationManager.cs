using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the battle's registered animations so they can be destroyed when the battle ends.
/// Sets itself on the GameContext.
/// </summary>
public class AnimationManager : MonoBehaviour
{
    private List<Animation> m_animations = new List<Animation>();

    private void Awake()
    {
        GameContext.Instance.AnimationManager = this;
    }

    private void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        if (context != null && context.AnimationManager == this)
        {
            context.AnimationManager = null;
        }
    }

    /// <summary>Registers an animation; null is ignored.</summary>
    public void RegisterAnimation(Animation animation)
    {
        if (animation != null)
        {
            m_animations.Add(animation);
        }
    }

    /// <summary>Destroys the objects of the registered animations still alive and forgets them.</summary>
    public void DestroyRegisteredAnimations()
    {
        foreach (Animation animation in m_animations)
        {
            if (animation != null)
            {
                Destroy(animation.gameObject);
            }
        }
        m_animations.Clear();
    }
}
