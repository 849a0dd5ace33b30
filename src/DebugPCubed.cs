using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// PCubed panel, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugPCubed : DebugTriggerListener
{
	protected override void Refresh()
	{
	}
}
