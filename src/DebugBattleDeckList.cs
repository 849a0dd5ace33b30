using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel listing one deck, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugBattleDeckList : DebugTriggerListener
{
	public string Title;
	public GameDeck Deck;

	protected override void Refresh()
	{
	}
}
