using System;
using UnityEngine;

/// <summary>
/// The art of cards: backgrounds and icons by rarity and element, card and skill images.
/// </summary>
public class CardGraphicsLibrary : ScriptableObject
{
    /// <summary>
    /// Backgrounds, icons and tooltip look of one rarity (or element).
    /// </summary>
    [Serializable]
    public class RarityImages
    {
        /// <summary>Background of a menu card.</summary>
        public Sprite UIBackground;
        /// <summary>Background of a large menu card.</summary>
        public Sprite UILargeBackground;
        /// <summary>Background of a card in battle.</summary>
        public Sprite GameBackground;
        /// <summary>Icon of a city (defense) card.</summary>
        public Sprite CityIcon;
        /// <summary>Icon of a monster (attack) card.</summary>
        public Sprite MonsterIcon;
        /// <summary>Background of the tooltip.</summary>
        public Sprite TooltipBackground;
        /// <summary>Colour of the tooltip, and of the element's texts.</summary>
        public Color TooltipBackgroundColour;
    }

    /// <summary>Art of each rarity.</summary>
    public RarityImages BronzeImages;
    public RarityImages SilverImages;
    public RarityImages GoldImages;
    public RarityImages DiamondImages;

    /// <summary>Art of each element.</summary>
    public RarityImages RedElement;
    public RarityImages YellowElement;
    public RarityImages BlueElement;
    public RarityImages GreenElement;

    /// <summary>Colour of a card without element.</summary>
    public Color NoElementColor = Color.white;

    /// <summary>Card flavour images by name.</summary>
    public ImageLibrary CardImages;

    /// <summary>Skill icons by name.</summary>
    public ImageLibrary SkillImages;

    /// <summary>The card image of that name, or null.</summary>
    public Sprite GetCardImage(string name)
    {
        return CardImages != null ? CardImages[name] : null;
    }

    /// <summary>The skill icon of that name, or null.</summary>
    public Sprite GetSkillImage(string name)
    {
        return SkillImages != null ? SkillImages[name] : null;
    }

    /// <summary>The colour of an element (NoElementColor for None).</summary>
    public Color GetElementColor(Data.Element element)
    {
        RarityImages images = null;
        switch (element)
        {
            case Data.Element.Red:
                images = RedElement;
                break;
            case Data.Element.Yellow:
                images = YellowElement;
                break;
            case Data.Element.Blue:
                images = BlueElement;
                break;
            case Data.Element.Green:
                images = GreenElement;
                break;
        }
        return images != null ? images.TooltipBackgroundColour : NoElementColor;
    }
}
