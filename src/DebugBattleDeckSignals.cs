/*
 * Writes the deck's signal watcher report into a debug text label while the content toggle is on,
 * then trims stack-trace paths down to file names.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Text;

[RequireComponent(typeof(Text))]
public class DebugBattleDeckSignals : DebugTriggerListener
{
	public string Title;
	public GameDeck GameDeck;
	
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
			new DebugSignalWatcher(GameDeck.SignalWatcher).ToString(str);
		}
		GetComponent<Text>().text = ParseStackTrace(str.ToString());
	}

	/// <summary>
	/// Keeps only the file name in lines shaped 'method in path:line', so 'Foo () in
	/// /a/b/Deck.cs:42' becomes 'Foo () in Deck.cs:42'. Three colon parts mean the path holds a
	/// drive colon, so the first two parts are rejoined. Other lines stay as they are.
	/// </summary>
	private string ParseStackTrace(string trace)
	{
		var lines = trace.Split('\n');
		for (int i = 0; i < lines.Length; ++i)
		{
			var bits = lines[i].Split(new string[] { " in " }, System.StringSplitOptions.RemoveEmptyEntries);
			if (bits.Length == 2)
			{
				var data = bits[1].Split(':');
				if (data.Length == 2)
				{
					var file = Path.GetFileName(data[0]);
					lines[i] = string.Format("{0} in {1}:{2}", bits[0], file, data[1]);
				}
				else if (data.Length == 3) // PC build
				{
					var file = Path.GetFileName(data[0]+":"+data[1]);
					lines[i] = string.Format("{0} in {1}:{2}", bits[0], file, data[2]);
				}
			}
		}
		return string.Join("\n", lines);
	}
	
	public void SetContentEnabled(bool enabled)
	{
		Refresh();
	}
}
