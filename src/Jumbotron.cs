/*
 * Swaps the jumbotron's texture to match its building's rarity: Bronze, Silver, Gold and Diamond
 * use the common, uncommon, rare and super-rare textures.
 */
using UnityEngine;

public class Jumbotron : MonoBehaviour
{
	public CityBuildingLocator Building;
	[Header("Rarity Swaps")]
	public MeshRenderer Mesh;
	public ResourcesObject CommonJumbotron;
	public ResourcesObject UncommonJumbotron;
	public ResourcesObject RareJumbotron;
	public ResourcesObject SuperRareJumbotron;

	public void Load()
	{
		var rarity = Building.Rarity;
		// Assigning through Renderer.material changes this renderer's own material instance. A
		// rarity not listed leaves the texture unchanged.
		switch(rarity)
		{
			case Data.CardRarity.Bronze:
				Mesh.material.mainTexture = CommonJumbotron.LoadAs<Texture>(true);
		        break;

			case Data.CardRarity.Silver:
				Mesh.material.mainTexture = UncommonJumbotron.LoadAs<Texture>(true);
		        break;

			case Data.CardRarity.Gold:
				Mesh.material.mainTexture = RareJumbotron.LoadAs<Texture>(true);
		        break;

			case Data.CardRarity.Diamond:
				Mesh.material.mainTexture = SuperRareJumbotron.LoadAs<Texture>(true);
		        break;
		}
	}
}
