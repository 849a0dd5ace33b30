using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A named battle flow: a list of steps run one after another. A step runs its event; the code
/// it calls moves the timeline on (EventTimelineManager.AdvanceCurrentTimeline) when done.
/// </summary>
public class EventTimeline : MonoBehaviour
{
    /// <summary>Name the battle starts the timeline by, e.g. "MonsterAttackFlow".</summary>
    public string Name;

    /// <summary>The steps, in order.</summary>
    public List<UnityEvent> Steps = new List<UnityEvent>();

    /// <summary>Raised when the last step has been passed.</summary>
    public event Action<EventTimeline> OnTimelineFinished;

    private int m_currentStep = -1;

    /// <summary>Whether the timeline is between its start and its end.</summary>
    public bool IsRunning
    {
        get { return m_currentStep >= 0; }
    }

    /// <summary>Starts from the first step.</summary>
    public void Begin()
    {
        m_currentStep = -1;
        Advance();
    }

    /// <summary>
    /// Runs the next step, or ends the timeline (raising OnTimelineFinished) after the last.
    /// </summary>
    public void Advance()
    {
        m_currentStep++;
        if (m_currentStep < Steps.Count)
        {
            UnityEvent step = Steps[m_currentStep];
            if (step != null)
            {
                step.Invoke();
            }
            else
            {
                Advance();
            }
            return;
        }

        m_currentStep = -1;
        if (OnTimelineFinished != null)
        {
            OnTimelineFinished(this);
        }
    }
}
