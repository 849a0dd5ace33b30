/*
 * Counts the cards in the player's attack or defense deck by element and feeds the counts into the
 * sibling Multislice. OnEnable refreshes from the profile when AutoPopulate is set; ManualRefresh
 * accepts any list of card IDs.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;

[RequireComponent(typeof(Multislice))]
public class CardColorBarPlayer : MonoBehaviour
{
	public bool 		IsAttackCards;
	public bool			AutoPopulate	= true;

	public void OnEnable()
	{
		if( AutoPopulate )
		{
			Refresh();
		}
	}

	private void Refresh()
	{
		ProfileCardCollection cards = (IsAttackCards) ? Profile.PlayerProfile.AttackCards : Profile.PlayerProfile.DefenseCards;
		
		
		ManualRefresh(cards.Deck.Cards);
	}

	public void ManualRefresh(List<int> CardIDs)
	{
		Dictionary<Data.Element, int> elements = new Dictionary<Data.Element, int>();
		elements[Data.Element.Green] = 0;
		elements[Data.Element.Yellow] = 0;
		elements[Data.Element.Blue] = 0;
		elements[Data.Element.Red] = 0;

		for(int cardIndex = 0; cardIndex < CardIDs.Count; ++cardIndex)
		{
			Data.Card card = CardUtilities.GetCard(CardIDs[cardIndex], IsAttackCards);
			elements[card.Element]++;
		}

		// Values[0] to Values[3] hold red, yellow, blue and green. For example, IDs giving 2 red
		// and 3 green cards set Values to {2, 0, 0, 3}.
		Multislice slice = this.gameObject.GetComponent<Multislice>();
		slice.Values[3] = elements[Data.Element.Green];
		slice.Values[2] = elements[Data.Element.Blue];
		slice.Values[1] = elements[Data.Element.Yellow];
		slice.Values[0] = elements[Data.Element.Red];
		slice.Refresh();
	}
}
