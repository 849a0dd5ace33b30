/*
 * Fills card slots and tooltip visuals for a card reveal. RefreshCards consumes the Cards list: it
 * clears old cards from the cached CardRevealLocator slots, spawns one attack or defense template
 * per slot and fills it through CardPopulator. It leaves each card inactive and applies the pack
 * sprite and particle texture, falling back to defaults. RefreshTooltip fills the tooltip
 * populator first and then uses its CardGraphicsLibrary to pick the rarity- and side-specific icon
 * and background before setting the translated header.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Makes Unity add a CardRevealAnimationController to the same GameObject whenever this component
/// is added.
/// </summary>
[RequireComponent(typeof(CardRevealAnimationController))]
public class CardRevealPopulator : MonoBehaviour 
{
    #region Members

    /// <summary>
    /// Searched, inactive children included, for CardRevealLocator slots on the first RefreshCards.
    /// </summary>
    public Transform CardContainer;
    public GameObject AttackCardTemplate;
    public GameObject DefenseCardTemplate;

    // Tooltip Objects
    [Header("Tooltip Objects")]
    public UnityEngine.UI.Image TooltipBackground;
    public UnityEngine.UI.Image TooltipTop;
    public UnityEngine.UI.Image TooltipBottom;

    // Card Objects
    [Header("Card Objects")]
    public CardTooltipPopulator TooltipPopulator;
    public UnityEngine.UI.Image CardIcon;
    public UnityEngine.UI.Text HeaderText;

    // Pack Colour Objects
    [Header("Pack Objects")]
    public UnityEngine.UI.Image CardPack;
    public ParticleSystem[] ExplosionParticles;

    // Images
    [Header("Default Textures")]
    public Sprite DefaultPackSprite;
    public Texture2D DefaultParticleTexture;

    #endregion // Members

    #region Properties

    /// <summary>
    /// Must be set before RefreshCards; while it is null, RefreshCards returns without changing
    /// anything.
    /// </summary>
    public List<Data.Card> Cards { get; set; }
    public List<GameObject> ActiveCards { get; private set; }
    public bool ShowGatchaPack { get; set; }

    /// <summary>
    /// Cached on the first refresh and never searched again, so slots added later are not used.
    /// </summary>
    CardRevealLocator[] Locators { get; set; }

    #endregion // Properties

    #region Methods

    public void RefreshCards(Sprite packSprite, Texture2D particleTexture)
    {
        if(Cards == null)
        {
            return;
        }

        // Clean out old cards
        if(Locators == null)
        {
            // The first call only caches slots; later calls destroy the cards left in each slot.
            // Destroy is deferred to the end of the frame, so the old cards are still present
            // during the rest of this call.
            Locators = CardContainer.GetComponentsInChildren<CardRevealLocator>(true);
        }
        else
        {
            foreach (var locator in Locators)
            {
                foreach (Transform child in locator.transform)
                {
                    Destroy(child.gameObject);
                }    
            }
        }

        ActiveCards = new List<GameObject>();

        // Spawns one card per slot up to the shorter count. With 5 cards and 3 slots, only 3 are
        // shown; with 2 cards, the third slot stays empty.
        for(int i= 0; i < Cards.Count && i < Locators.Length; ++i)
        {
            Transform locator = Locators[i].transform;
            GameObject card = null;

            // Any card that is not a Data.AttackCard gets the defense template.
            if(Cards[i] is Data.AttackCard)
            {
                card = (GameObject)Instantiate(AttackCardTemplate);
            }
            else
            {
                card = (GameObject)Instantiate(DefenseCardTemplate);
            }

            // Passing false keeps the template's local position and scale, so the card sits at the
            // slot instead of keeping its world placement.
            card.transform.SetParent(locator, false);
            ActiveCards.Add(card);

            // CardPopulator is looked up only on the card's root object, not its children.
            CardPopulator populator = card.GetComponent<CardPopulator>();
            if (populator != null)
            {
                populator.Card = Cards[i];
                populator.Refresh();
            }

            // Gacha disables cards
            card.SetActive(false);
        }

        // Refresh graphics
		if (CardPack != null) 
		{
			CardPack.sprite = packSprite != null ? packSprite : DefaultPackSprite;
		}

        // sharedMaterial is the material shared by every renderer that uses it, so this texture
        // change is not limited to these particle systems. A null texture restores
        // DefaultParticleTexture.
        if(particleTexture != null)
        {
            foreach(var particle in ExplosionParticles)
            {
                particle.GetComponent<ParticleSystemRenderer>().sharedMaterial.SetTexture(0, particleTexture);
            }
        }
        else
        {
            foreach(var particle in ExplosionParticles)
            {
                particle.GetComponent<ParticleSystemRenderer>().sharedMaterial.SetTexture(0, DefaultParticleTexture);
            }
        }
    }

    /// <summary>
    /// The tooltip populator is refreshed first; its CardGraphicsLibrary then supplies the icon and
    /// background images.
    /// </summary>
    public void RefreshTooltip(Data.Card card)
    {
        TooltipPopulator.Card = card;
        TooltipPopulator.Refresh();

        CardGraphicsLibrary gachaLibrary = TooltipPopulator.CardGraphicsLibrary;

        SetCardIcon(gachaLibrary, card);
        SetTooltipBackground(gachaLibrary, card);
        SetHeader(card);
    }

    private void SetTooltipBackground(CardGraphicsLibrary library, Data.Card card)
    {
        CardGraphicsLibrary.RarityImages images = null;

        // A rarity outside the four listed leaves images null, so the previous background sprite
        // and colours stay in place.
        switch (card.Rarity)
        {
            case Data.CardRarity.Bronze:
                images = library.BronzeImages;
                break;
            case Data.CardRarity.Silver:
                images = library.SilverImages;
                break;
            case Data.CardRarity.Gold:
                images = library.GoldImages;
                break;
            case Data.CardRarity.Diamond:
                images = library.DiamondImages;
                break;
            default:
                break;
        }

        if (images != null)
        {
            TooltipBackground.sprite = images.TooltipBackground;
            TooltipTop.color = images.TooltipBackgroundColour;
            TooltipBottom.color = images.TooltipBackgroundColour;
        }
    }

    private void SetCardIcon(CardGraphicsLibrary library, Data.Card card)
    {
        Sprite cardIcon = null;

        // Attack cards use the rarity's MonsterIcon and all other cards its CityIcon; a null
        // result keeps the current icon.
        bool isAttackCard = card is Data.AttackCard;

        switch (card.Rarity)
        {
            case Data.CardRarity.Bronze:
                cardIcon = isAttackCard ? library.BronzeImages.MonsterIcon : library.BronzeImages.CityIcon;
                break;
            case Data.CardRarity.Silver:
                cardIcon = isAttackCard ? library.SilverImages.MonsterIcon : library.SilverImages.CityIcon;
                break;
            case Data.CardRarity.Gold:
                cardIcon = isAttackCard ? library.GoldImages.MonsterIcon : library.GoldImages.CityIcon;
                break;
            case Data.CardRarity.Diamond:
                cardIcon = isAttackCard ? library.DiamondImages.MonsterIcon : library.DiamondImages.CityIcon;
                break;
            default:
                break;
        }

        if (cardIcon != null)
        {
            CardIcon.sprite = cardIcon;
        }
    }

    private void SetHeader(Data.Card card)
    {
        Data.StringTableData stringTable = Data.Database.Instance.GetData<Data.StringTableData>();

        bool isAttackCard = card is Data.AttackCard;
        // The header key is chosen by card type and passed through the string table to get the
        // translated text.
        HeaderText.text = stringTable.Translate(isAttackCard ? "ID_CARDREVEAL_MONSTERCARD" : "ID_CARDREVEAL_CITYCARD");
    }

    #endregion // Methods
}
