/*
 * Formats a signal watcher's contents as rich text. Each signal gets a header with its count
 * against its maximum, followed by each recorded activation's shortened stack trace in small text
 * with alternating colours.
 */
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugSignalWatcher
{
	public const int StartNumLines = 2;
	public const int MaxNumLines = 5;

	public readonly Color FirstColour = new Color() { r = 1.0f, g = 1.0f, b = 1.0f, a = 1.0f };
	public readonly Color SecondColour = new Color() { r = 0.8f, g = 0.8f, b = 1.0f, a = 1.0f };

	public DebugSignalWatcher(SignalWatcher sw)
	{
		SignalWatcher = sw;
	}

	public SignalWatcher SignalWatcher { get; set; }

	public void ToString(StringBuilder str)
	{
		foreach(var pair in SignalWatcher.Signals)
		{
			str.AppendFormat("{0} {1}/{2}:\n", pair.Key, pair.Value.NumSignals, pair.Value.MaxNumSignals);

			for(int i = 0; i < pair.Value.Activations.Count; i++)
			{
				var trace = ParseStackTrace(pair.Value.Activations[i]);
				// Alternating white and pale blue tell neighbouring traces apart.
				var colour = i % 2 == 0 ? FirstColour : SecondColour;

				str.AppendFormat("  <size=15><color={1}>{0}</color></size>\n", trace, Utilities.ToHex(colour));
			}

			str.AppendLine();
		}
	}

	private string ParseStackTrace(string trace)
	{
		var parsedLines = new List<string>();
		var lines = trace.Split('\n');
		for(int i = StartNumLines; i < lines.Length && i < MaxNumLines + StartNumLines; ++i)
		{
			var line = lines[i];
			var bits = lines[i].Split(new string[] { " in " }, System.StringSplitOptions.RemoveEmptyEntries);
			if(bits.Length == 2)
			{
				// Path and line number are split on ':'. A three-part split means a drive colon,
				// so parts 0 and 1 together form the path.
				var data = bits[1].Split(':');
				if(data.Length == 2)
				{
					var file = Path.GetFileName(data[0]);
					line = string.Format("{0} in {1}:{2}", bits[0], file, data[1]);
				}
				else if(data.Length == 3) // PC build
				{
					var file = Path.GetFileName(data[0] + ":" + data[1]);
					line = string.Format("{0} in {1}:{2}", bits[0], file, data[2]);
				}
			}
			parsedLines.Add(line);
		}
		return string.Join("\n", parsedLines.ToArray());
	}
}
