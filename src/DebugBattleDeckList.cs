using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// Panel listing one deck, refreshed when the debug menu opens.
/// </summary>
[RequireComponent(typeof(Text))]
public class DebugBattleDeckList : DebugTriggerListener
{
	public string Title;
	public GameDeck Deck;

	/// <summary>
	/// Lists the cards (id and name) in the deck, the hand, the trash and the graveyard.
	/// </summary>
	protected override void Refresh()
	{
		var str = new StringBuilder();
		str.AppendLine(Title);
		var names = new string[] { "Deck", "Hand", "Trash", "Graveyard" };
		var lists = new List<GameObject>[] { Deck.Deck, Deck.Hand, Deck.Trash, Deck.Graveyard };
		for (int i = 0; i < lists.Length; ++i)
		{
			str.AppendFormat("{0} ({1}):\n", names[i], lists[i].Count);
			foreach (var card in lists[i])
			{
				var data = card.GetComponent<CardPopulator>().Card;
				str.AppendFormat("  {0} {1}\n", data.CardID, data.Name);
			}
		}
		GetComponent<Text>().text = str.ToString();
	}
}
