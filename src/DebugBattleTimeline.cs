using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Timeline panel, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugBattleTimeline : DebugTriggerListener
{
	public string Title;
	public EventTimelineManager EventTimelineManager;
	
	protected override void Refresh()
	{
	}
}
