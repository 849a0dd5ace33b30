/*
 * Shows the battle controller's current state and selected action in a debug text label. The
 * details are printed only while a Toggle on the same object is on; otherwise only the title
 * appears.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

[RequireComponent(typeof(Text))]
public class DebugBattleController : DebugTriggerListener
{
	public string Title;
	public BattleController Controller;
	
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
		var str = new StringBuilder();
		str.AppendLine(Title);
		if (ShowContent)
		{
			str.AppendFormat("State: {0}\nAction: {1}\n", Controller.CurrentState, Controller.SelectedAction);
		}
		GetComponent<Text>().text = str.ToString();
	}
	
	public void SetContentEnabled(bool enabled)
	{
		Refresh();
	}
}
