using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the events of buffs being added, removed and ticked, and ticks a side's buffs in the
/// status phase. Sets itself on the GameContext.
/// </summary>
public class BuffEventManager : MonoBehaviour
{
    /// <summary>Raised when a buff is added to a list.</summary>
    public event Action<Buff, BuffContext> OnActivationEvent;

    /// <summary>Raised when a buff is removed from a list.</summary>
    public event Action<Buff, BuffContext> OnDeactivationEvent;

    /// <summary>Raised when a buff acts in the status phase.</summary>
    public event Action<Buff, BuffContext> OnTickEvent;

    private void Awake()
    {
        GameContext.Instance.BuffEventManager = this;
    }

    private void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        if (context != null && context.BuffEventManager == this)
        {
            context.BuffEventManager = null;
        }
    }

    /// <summary>Raises OnActivationEvent.</summary>
    public void FireActivation(Buff buff, BuffContext context)
    {
        if (OnActivationEvent != null)
        {
            OnActivationEvent(buff, context);
        }
    }

    /// <summary>Raises OnDeactivationEvent.</summary>
    public void FireDeactivation(Buff buff, BuffContext context)
    {
        if (OnDeactivationEvent != null)
        {
            OnDeactivationEvent(buff, context);
        }
    }

    /// <summary>
    /// Status step of a battle timeline: ticks every buff on the side (poison deals its damage
    /// and counts down), raises OnTickEvent for each buff that acted and removes the expired
    /// ones. When no buff started a health animation (whose end moves the timeline on), the
    /// timeline is moved on here.
    /// </summary>
    public void TickBuffs(TargetableComponent side)
    {
        bool animating = false;
        List<Buff> buffs = new List<Buff>();
        foreach (Buff buff in side.BuffList)
        {
            buffs.Add(buff);
        }

        foreach (Buff buff in buffs)
        {
            if (!buff.Expired && buff.OnTick())
            {
                animating = true;
                if (OnTickEvent != null)
                {
                    OnTickEvent(buff, buff.Context);
                }
            }
        }

        side.BuffList.RemoveExpiredBuffs();

        if (!animating)
        {
            GameContext.Instance.Controller.EventTimelineManager.AdvanceCurrentTimeline();
        }
    }
}
