/*
 * Fills a card's visuals from its Data.Card: the rarity background, element badge, skill icons,
 * name, damage and flavour image. It then hands over to the subclass through InternalRefresh.
 * IsLargeCard takes precedence over IsUICard; if neither is set, the in-game artwork is used.
 * RefreshDamage runs separately and shows the effect-adjusted damage instead of the base value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public abstract class CardPopulator : MonoBehaviour
{
    public CardGraphicsLibrary CardGraphicsLibrary;

    public Image FlavourImage;
    public Image RarityImage;
    public Image ElementImage;
    public GameObject NewImage;

    public Text NameText;
    public Text DamageText;

    public Image CardSkillImage;
    public Image HandSkillImage;
    
    // Is this populator populating a card in a UI element?
    public bool IsUICard;
    // Is this populator populating a card in the showcase scene - a blown up version of the card in the middle of the screen?
    public bool IsLargeCard;

    private Data.Card m_Card;
    public Data.Card Card
    {
        get { return m_Card; }
        // Setting Card also copies its element into CardElement. A later CardElement assignment
        // can therefore show a different element until the card is set again.
        set
        {
            m_Card = value;
            this.CardElement = m_Card.Element;
        }
    }
    /// <summary>
    /// RefreshElement reads this value rather than the card, so the element badge follows
    /// CardElement alone.
    /// </summary>
    public Data.Element CardElement { get; set; }

    /// <summary>
    /// Card must be set before calling, since every branch reads it. A rarity outside the four
    /// handled ones leaves RarityImage unchanged.
    /// </summary>
    public void Refresh()
    {
        if (IsLargeCard)
        {
            switch (Card.Rarity)
            {
                case Data.CardRarity.Bronze:
                    RarityImage.sprite = CardGraphicsLibrary.BronzeImages.UILargeBackground;
                    break;
                case Data.CardRarity.Silver:
                    RarityImage.sprite = CardGraphicsLibrary.SilverImages.UILargeBackground;
                    break;
                case Data.CardRarity.Gold:
                    RarityImage.sprite = CardGraphicsLibrary.GoldImages.UILargeBackground;
                    break;
                case Data.CardRarity.Diamond:
                    RarityImage.sprite = CardGraphicsLibrary.DiamondImages.UILargeBackground;
                    break;
                default:
                    break;
            }
        }
        else if (IsUICard)
        {
            switch (Card.Rarity)
            {
                case Data.CardRarity.Bronze:
                    RarityImage.sprite = CardGraphicsLibrary.BronzeImages.UIBackground;
                    break;
                case Data.CardRarity.Silver:
                    RarityImage.sprite = CardGraphicsLibrary.SilverImages.UIBackground;
                    break;
                case Data.CardRarity.Gold:
                    RarityImage.sprite = CardGraphicsLibrary.GoldImages.UIBackground;
                    break;
                case Data.CardRarity.Diamond:
                    RarityImage.sprite = CardGraphicsLibrary.DiamondImages.UIBackground;
                    break;
                default:
                    break;
            }
        }
        else
        {
            // In-game cards use each rarity's GameBackground sprite.
            switch (Card.Rarity)
            {
                case Data.CardRarity.Bronze:
                    RarityImage.sprite = CardGraphicsLibrary.BronzeImages.GameBackground;
                    break;
                case Data.CardRarity.Silver:
                    RarityImage.sprite = CardGraphicsLibrary.SilverImages.GameBackground;
                    break;
                case Data.CardRarity.Gold:
                    RarityImage.sprite = CardGraphicsLibrary.GoldImages.GameBackground;
                    break;
                case Data.CardRarity.Diamond:
                    RarityImage.sprite = CardGraphicsLibrary.DiamondImages.GameBackground;
                    break;
                default:
                    break;
            }
        }

        // populate the card element
        RefreshElement();

        // Set the card skill on all card populators
        var playSkillDataLibrary = Data.Database.Instance.GetData<Data.PlaySkillData>();
        // A present skill is shown by activating the icon's parent. An absent one is hidden
        // through the nearest VisualContent above the icon, which is found even if inactive.
        if (Card.PlaySkill.Type != Data.PlaySkillType.NONE)
        {
            var skill = playSkillDataLibrary[Card.PlaySkill.Type];
            CardSkillImage.transform.parent.gameObject.SetActive(true);
            CardSkillImage.sprite = CardGraphicsLibrary.GetSkillImage(skill.Image);
        }
        else
        {
            CardSkillImage.GetComponentInParent<VisualContent>(true).SetVisible(false);
        }

        var handSkillDataLibrary = Data.Database.Instance.GetData<Data.HandSkillData>();
        if (Card.HandSkill.Type != Data.HandSkillType.NONE)
        {
            var skill = handSkillDataLibrary[Card.HandSkill.Type];
            HandSkillImage.transform.parent.gameObject.SetActive(true);
            HandSkillImage.sprite = CardGraphicsLibrary.GetSkillImage(skill.Image);
        }
        else
        {
            HandSkillImage.GetComponentInParent<VisualContent>(true).SetVisible(false);
        }


        //set base damage, some populators will override this with the modified value (focus on this one)
        if (IsUICard)
        {
            // Only UI cards get the base damage here; other cards keep whatever DamageText already
            // holds. "N0" prints group separators and no decimals, e.g. 12500 as 12,500 in an
            // English culture.
            DamageText.text = Card.Damage.ToString("N0");
        }

        // Set the texts
        if (NameText != null)
            NameText.text = Card.Name;

        //Set the image
        FlavourImage.sprite = CardGraphicsLibrary.GetCardImage(Card.Image);

        this.InternalRefresh();
    }

    /// <summary>
    /// Reads the play skill from an EffectContainer on the same object. The text turns green when
    /// the product of the base multipliers exceeds 1 (e.g. 1.2 × 0.9 = 1.08) and is white
    /// otherwise, including at exactly 1.
    /// </summary>
    public void RefreshDamage()
    {
        var cardEffect = GetComponent<EffectContainer>().PlaySkill;
        var damage = cardEffect.CalculatedDamage;

        DamageText.text = damage.ToString("N0");
        if (cardEffect.BaseMultipliers.Product() > 1f)
        {
            DamageText.color = new Color(0.47f, 1f, 0.2f);
        }
        else
        {
            DamageText.color = Color.white;
        }
    }

    /// <summary>
    /// Large cards use the large element art, while UI and in-game cards both use the UI element
    /// sprite. An unhandled element leaves the image unchanged.
    /// </summary>
    public void RefreshElement()
    {
        //Set the element
        if (IsLargeCard)
        {
            switch (CardElement)
            {
                case Data.Element.Blue:
                    ElementImage.sprite = CardGraphicsLibrary.BlueElement.UILargeBackground;
                    break;

                case Data.Element.Green:
                    ElementImage.sprite = CardGraphicsLibrary.GreenElement.UILargeBackground;
                    break;

                case Data.Element.Red:
                    ElementImage.sprite = CardGraphicsLibrary.RedElement.UILargeBackground;
                    break;

                case Data.Element.Yellow:
                    ElementImage.sprite = CardGraphicsLibrary.YellowElement.UILargeBackground;
                    break;

                default:
                    break;
            }
        }
        else
        {
            switch (CardElement)
            {
                case Data.Element.Blue:
                    ElementImage.sprite = CardGraphicsLibrary.BlueElement.UIBackground;
                    break;

                case Data.Element.Green:
                    ElementImage.sprite = CardGraphicsLibrary.GreenElement.UIBackground;
                    break;

                case Data.Element.Red:
                    ElementImage.sprite = CardGraphicsLibrary.RedElement.UIBackground;
                    break;

                case Data.Element.Yellow:
                    ElementImage.sprite = CardGraphicsLibrary.YellowElement.UIBackground;
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Called at the end of Refresh, so subclasses can add to or overwrite fields after the shared
    /// ones are filled.
    /// </summary>
    protected abstract void InternalRefresh();
}
