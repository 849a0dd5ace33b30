/*
 * Sets the sprite of the required Image from a rarity proportion's rarity, choosing one of four
 * assigned backgrounds for Bronze, Silver, Gold or Diamond.
 */
using UnityEngine;
using Data;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CityBackgroundImage : MonoBehaviour {

	public Sprite CommonBackground;
	public Sprite UncommonBackground;
	public Sprite RareBackground;
	public Sprite SuperRareBackground;

	public void SetImage(RarityProportion primaryRarity)
	{
		Image image = GetComponent<Image>();

		switch (primaryRarity.Rarity)
		{
		case CardRarity.Bronze:
		{
			image.sprite = CommonBackground;
			break;
		}
		case CardRarity.Silver:
		{
			image.sprite = UncommonBackground;
			break;
		}
		case CardRarity.Gold:
		{
			image.sprite = RareBackground;
			break;
		}
		case CardRarity.Diamond:
		{
			image.sprite = SuperRareBackground;
			break;
		}
		// Any other rarity value leaves the current sprite unchanged.
		default:
			break;
		}
	}
}
