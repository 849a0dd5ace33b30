using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Battle overview panel; its text is rebuilt only through Refresh.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugBattleController : DebugTriggerListener
{
	public string Title;
	public BattleController Controller;
	
	/// <summary>
	/// Reads the Toggle on the same object; with no Toggle the content counts as hidden.
	/// </summary>
	private bool ShowContent
	{
		get
		{
			var toggle = GetComponent<Toggle>();
			if (toggle != null)
			{
				return toggle.isOn;
			}
			return false;
		}
	}
	
	protected override void Refresh()
	{
	}
	
	public void SetContentEnabled(bool enabled)
	{
		Refresh();
	}
}
