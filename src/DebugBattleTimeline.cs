using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// Timeline panel, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugBattleTimeline : DebugTriggerListener
{
	public string Title;
	public EventTimelineManager EventTimelineManager;
	
	/// <summary>
	/// Lists each timeline on the manager's object, the running one marked, with its steps' call counts.
	/// </summary>
	protected override void Refresh()
	{
		var str = new StringBuilder();
		str.AppendLine(Title);
		foreach (var timeline in EventTimelineManager.GetComponents<EventTimeline>())
		{
			str.AppendFormat("{0}{1}\n", timeline.Name, timeline.IsRunning ? " (running)" : "");
			for (int i = 0; i < timeline.Steps.Count; ++i)
			{
				str.AppendFormat("  {0}: {1} calls\n", i, timeline.Steps[i].GetPersistentEventCount());
			}
		}
		GetComponent<Text>().text = str.ToString();
	}
}
