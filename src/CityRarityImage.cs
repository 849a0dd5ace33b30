/*
 * Shows a city sprite on the required Image for the highest card rarity in the player's defense
 * deck. It is recomputed on enable and on each defense card update while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CityRarityImage : MonoBehaviour {

	public Sprite BronzeCity;
	public Sprite SilverCity;
	public Sprite GoldCity;
	public Sprite DiamondCity;

	private void OnEnable()
	{
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated += Refresh;
		Refresh();
	}

	private void OnDisable()
	{
		Profile.PlayerProfile.DefenseCards.OnCardsUpdated -= Refresh;
	}

	private void Refresh()
	{
		//find the highest rarity card in the city
		int maxRarity = 0;
		
		Data.DefenseCardData definitions = Data.Database.Instance.GetData<Data.DefenseCardData>();
		int numCardDefinitions = definitions.Count;
		
		foreach (int cardId in Profile.PlayerProfile.DefenseCards.Deck)
		{
			//check for corrupt public user state
			if (cardId >= numCardDefinitions)
			{
				// Logged and skipped; the lookup below does not run for this id.
				ErrorTypes.LogError(ErrorType.PublicUserStateInvalidCard, new object[]{cardId});
				continue;
			}
			
			// Ids beyond the definitions table were logged and skipped above. The remaining ids
			// keep the largest rarity as an int, which maps 0 to 3 to Bronze through Diamond.
			int cardRarity = (int)definitions[cardId].Rarity;
			if (cardRarity > maxRarity)
			{
				maxRarity = cardRarity;
			}
		}
		
		if (maxRarity == 0)
		{
			GetComponent<Image>().sprite = BronzeCity;
		}
		else if (maxRarity == 1)
		{
			GetComponent<Image>().sprite = SilverCity;
		}
		else if (maxRarity == 2)
		{
			GetComponent<Image>().sprite = GoldCity;
		}
		else if (maxRarity == 3)
		{
			GetComponent<Image>().sprite = DiamondCity;
		}
		else
		{
			// Also used for an empty deck (maxRarity 0 maps to Bronze above) or any rarity above
			// 3.
			GetComponent<Image>().sprite = BronzeCity;
		}
	}
}
