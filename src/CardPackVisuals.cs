using UnityEngine;

/// <summary>
/// This contains all the visual information about a pack
/// </summary>
[System.Serializable]
public class CardPackVisuals
{
	public Sprite		Image;
	public Color		GleamColor;
	public Color		GlowColor;
	public string		PackName;
	
	/// <summary>
	/// Descriptions for buying the whole pack versus a single card.
	/// </summary>
	public CardPackDescription MultiPack;
	public CardPackDescription SingleCard;
}
