using UnityEngine;

/// <summary>
/// Runs the EventTimelines on its object: starts one by name and moves the running one on.
/// </summary>
public class EventTimelineManager : MonoBehaviour
{
    /// <summary>The running timeline, or null.</summary>
    public EventTimeline CurrentTimeline { get; private set; }

    /// <summary>
    /// Starts the timeline of that name found on this object.
    /// </summary>
    public void StartTimeline(string name)
    {
        foreach (EventTimeline timeline in GetComponents<EventTimeline>())
        {
            if (timeline.Name == name)
            {
                CurrentTimeline = timeline;
                timeline.Begin();
                return;
            }
        }
        Debug.LogError("No event timeline named " + name);
    }

    /// <summary>
    /// Moves the running timeline to its next step. Ignored when none runs.
    /// </summary>
    public void AdvanceCurrentTimeline()
    {
        EventTimeline timeline = CurrentTimeline;
        if (timeline == null || !timeline.IsRunning)
        {
            Debug.LogWarning("AdvanceCurrentTimeline called with no timeline running");
            return;
        }
        timeline.Advance();
    }
}
