/*
 * Fills a card tooltip from Card, the boost multiplier and the stealth and buff flags. Refresh
 * writes the name and damage, then the hand skill, play skill and limited-edition badge, switching
 * each section's containers on or off. When stealthed, the name, damage and play skill read "???",
 * but the hand skill is still shown in full. On the normal path optional references are
 * null-checked. On the stealthed path the name, damage colour, value and boost text are written
 * unconditionally, so they must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardTooltipPopulator : MonoBehaviour {

    public CardGraphicsLibrary CardGraphicsLibrary;

    [Header("Main")]
    public bool IsCardReveal;
    public Data.Card Card { get; set; }
    public Text Name;
    public GameObject LimitedEditionBadge;

    [Header("Damage")]
    public Image DamageElement;
    public Text DamageValue;
    public Text BoostText;

    /// <summary>
    /// Scales the card's base damage for display. It starts at 0, so it must be set before Refresh
    /// or the value reads 0.
    /// </summary>
    public float BoostMultiplier { get; set; }

    [Header("Play Skill")]
    public GameObject[] PlaySkillContainers;
    public GameObject PlaySkillNone;
    public Image PlaySkillImage;
    public Text PlaySkillText;
    public Text PlaySkillTitle;
    public Text PlaySkillNoneText;

    [Header("Hand Skill")]
    public GameObject[] HandSkillContainers;
    public GameObject HandSkillNone;
    public Image HandSkillImage;
    public Text HandSkillText;
    public Text HandSkillTitle;
    public Animator HandSkillAnimator;

    public bool IsStealthed { get; set; }
    public bool IsBuffed { get; set; }

    /// <summary>
    /// Shown in place of hidden details while the card is stealthed.
    /// </summary>
    private static string StealthedString = "???";

    public void Refresh() {
        var stringDataLibrary = Data.Database.Instance.GetData<Data.StringTableData>();

        // Main details
        if (this.IsStealthed) {
            #region Stealth
            this.Name.text = StealthedString;
            // Stealth uses the Element.None colour in place of the card's element.
            this.DamageElement.color = this.CardGraphicsLibrary.GetElementColor(Data.Element.None);
            this.DamageValue.text = StealthedString;
            this.BoostText.text = string.Empty;
            #endregion
        }
        else
        {
            #region Normal

            this.Name.text = this.Card.Name;

            if (this.DamageElement != null)
            {
                var color = this.CardGraphicsLibrary.GetElementColor(Card.Element);
                this.DamageElement.color = color;
            }

            if (this.DamageValue != null)
            {
                // Rounded to a whole number: 120 damage with a 1.25 boost shows 150, and 101 × 1.5
                // = 151.5 shows 152.
                var baseDamage = Mathf.RoundToInt(this.Card.Damage * this.BoostMultiplier);
                this.DamageValue.text = baseDamage.ToString("N0");
            }

            if (this.BoostText != null)
            {
                if (this.IsBuffed) {
                    BoostText.text = stringDataLibrary.Translate("ID_TOOLTIP_BOOSTED_DAMAGE");
                }
                else {
                    BoostText.text = string.Empty;
                }
            }

            
            

            #endregion
        }

        #region Titles

        // Clear the titles
        if (this.HandSkillTitle != null) this.HandSkillTitle.text = string.Empty;
        // Both titles are cleared up front, so any path that does not set one leaves it blank.
        if (this.PlaySkillTitle != null) this.PlaySkillTitle.text = string.Empty;

        #endregion

        #region Hand Skill

        var handSkillDataLibrary = Data.Database.Instance.GetData<Data.HandSkillData>();
        var playskillDataLibrary = Data.Database.Instance.GetData<Data.PlaySkillData>();

        // Unlike the play skill section, this section does not check IsStealthed.
        if (Card.HandSkill.Type != Data.HandSkillType.NONE)
        {
            foreach (GameObject container in HandSkillContainers)
            {
                container.SetActive(true);
            }

            if (HandSkillNone != null)
            {
                HandSkillNone.SetActive(false);
            }


            var skill = handSkillDataLibrary[Card.HandSkill.Type];
            this.HandSkillImage.sprite = this.CardGraphicsLibrary.GetSkillImage(skill.Image);
            this.HandSkillText.text = Card.GetFormattedHandSkill();

            
            // display limits if outside battle
            if (!SceneLoaderMemory.IsInBattle())
            {
                // Limit text is appended only outside battle, after a space, and only when it is
                // non-empty.
                var remainingText = Card.GetFormattedHandSkillLimits();
                if (remainingText.Length > 0)
                {
                    this.HandSkillText.text += " " + remainingText;
                }
            }

            if (this.HandSkillTitle != null)
            {
                this.HandSkillTitle.text = stringDataLibrary.Translate(skill.Name);
            }

            if (this.HandSkillAnimator != null)
            {
                // The icon animator plays "skill_active" only for skills whose activation
                // animation has exactly that name; every other skill plays "setup".
                if (skill.ImageActivationAnimation == "skill_active")
                {
                    this.HandSkillAnimator.Play("skill_active");
                }
                else
                {
                    this.HandSkillAnimator.Play("setup");
                }
            }
        }
        else
        {
            foreach (GameObject container in HandSkillContainers)
            {
                container.SetActive(false);
            }

            if (!IsCardReveal && this.HandSkillNone != null)
            {
                this.HandSkillNone.SetActive(true);
            }
        }

        #endregion

        #region Play Skill

        // A stealthed card always shows the play skill section, even without a play skill, and
        // fills it with "???".
        if (Card.PlaySkill.Type != Data.PlaySkillType.NONE || this.IsStealthed)
        {
            foreach (GameObject container in PlaySkillContainers)
            {
                container.SetActive(true);
            }

            if (PlaySkillNone != null)
            {
                PlaySkillNone.SetActive(false);
            }


            if (!this.IsStealthed)
            {
                var skill = playskillDataLibrary[Card.PlaySkill.Type];

                // A skill with no image name hides the icon instead of looking up a sprite.
                if (!string.IsNullOrEmpty(skill.Image))
                {
                    PlaySkillImage.enabled = true;
                    PlaySkillImage.sprite = this.CardGraphicsLibrary.GetSkillImage(skill.Image);
                }
                else
                {
                    PlaySkillImage.enabled = false;
                }

                PlaySkillText.text = Card.GetFormattedPlaySkill();

                if (this.PlaySkillTitle != null)
                {
                    PlaySkillTitle.text = stringDataLibrary.Translate(skill.Name);
                }

                // display limits if outside battle
                if (!SceneLoaderMemory.IsInBattle())
                {
                    var remainingText = Card.GetFormattedPlaySkillLimits();
                    if (remainingText.Length > 0)
                    {
                        this.PlaySkillText.text += " " + remainingText;
                    }
                }
            }
            else
            {
                // PlaySkillTitle is optional here, as on the other paths.
                if (this.PlaySkillTitle != null) PlaySkillTitle.text = StealthedString;
                PlaySkillText.text = StealthedString;
                PlaySkillImage.enabled = false;
            }
        }
        else
        {
            foreach (GameObject container in PlaySkillContainers)
            {
                container.SetActive(false);
            }

            if (this.PlaySkillNone != null)
            {
                PlaySkillNone.SetActive(true);
                if (this.IsCardReveal)
                    PlaySkillNoneText.text = Card.GetFormattedPlaySkill();
            }
        }

        #endregion

        #region Limited Edition Badge

        if (LimitedEditionBadge != null)
        {
            LimitedEditionBadge.SetActive(Card.IsLimitedEdition);
        }

        #endregion
    }
}
