/*
 * Holds the sprites for prize tiers, trophy ribbons and top-tier badges, and picks one for a given
 * tier or count.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrizeTierTextures : PersistentObjectComponent<PrizeTierTextures>
{
	[SerializeField] protected Sprite PrizeTierTextureDefault; //blank texture used when no prize tier texture exists

	public Sprite RibbonTextureCommonLeft;
	public Sprite RibbonTextureCommonRight;
	public Sprite RibbonTextureTopLeft;
	public Sprite RibbonTextureTopRight; 

	[SerializeField] private TopTierBadgeData m_topTierBadgeData;
	[SerializeField] public List<Sprite> PrizeTierTextureList = new List<Sprite>();

	public Sprite GetTopTierBadgeSprite(int topTier)
	{
		Sprite badgeSprite = null;

		// The last entry whose RequiredTierCount is at most topTier wins, so with thresholds 1, 5,
		// 10 in that order a count of 6 gets the second sprite; with no match the result is null.
		foreach (var tier in m_topTierBadgeData.Data)
		{
			if (tier.RequiredTierCount <= topTier)
			{
				badgeSprite = tier.UIBadgeImage;
			}
		}

		return badgeSprite;
	}

	public Sprite GetPrizeTierTexture(int prize_tier)
	{
		// Negative or out-of-range tiers, and empty slots, fall back to the default sprite.
		if (prize_tier < PrizeTierTextureList.Count &&
			prize_tier >= 0 &&
			PrizeTierTextureList[prize_tier] != null)
		{
			return PrizeTierTextureList[prize_tier];
		}

		// if no specific prize tier textures are found, use the defaults
		return PrizeTierTextureDefault;
	}

	public Sprite[] GetTrophyRibbonSprites(int prizeTier)
	{
		Sprite[] sprites = new Sprite[2] { RibbonTextureCommonLeft, RibbonTextureCommonRight };
		// Only tier 0 gets the top ribbon pair; the left sprite is at index 0.
		if (prizeTier == 0)
		{
			sprites = new Sprite[2] { RibbonTextureTopLeft, RibbonTextureTopRight };
		}
		return sprites;
	}
}
