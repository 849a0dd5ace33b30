/*
 * Works out elemental damage multipliers for one attack card against one defense card and plays
 * the clash presentation. Compare reads both directions from the ElementalData table, swaps them
 * while a ReverseElementsBuff is in the BuffList, and stores them for the turn; StartTurn and
 * EndTurn reset both to 1. When the clash is shown, the multipliers are also applied to each
 * card's PlaySkill and the damage difference is displayed. Otherwise the controller's
 * OnElementalComparisonFinished is invoked at end of frame straight away. The instance registers
 * itself on GameContext so other components can reach it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BuffList))]
public class ElementManager : MonoBehaviour {

    [System.Serializable]
    public class ElementAnimationResource {
        public Sprite ChartImage;
        public Sprite ArrowImage;

        public GameObject ClashEffect;
    }

    public float AttackCardMultiplier { get; private set; }
    public float DefenseCardMultiplier { get; private set; }

    /// <summary>
    /// Counts ReverseElementsBuff entries on every read, so it reflects buffs added or removed
    /// since the last call.
    /// </summary>
    public bool AreElementsReversed {
        get 
        {
            BuffList buffs = GetComponent<BuffList>();
            return buffs.Count<ReverseElementsBuff>() > 0;
        }			
    }

	public Animator ElementalChartAnimator;
    public ElementClashStaticAnim ElementalStaticChartAnim;
    public Transform AttackCardElementalClashLocator;
    public Transform DefenseCardElementalClashLocator;
    public Image AttackElementImage;
    public Image DefenseElementImage;
    public Image ArrowImage;
    [Header("Element Resources")]
    public ElementAnimationResource BlueElement;
    public ElementAnimationResource GreenElement;
    public ElementAnimationResource RedElement;
    public ElementAnimationResource YellowElement;

	public void StartTurn() 
	{		
        AttackCardMultiplier = 1.0f;
        DefenseCardMultiplier = 1.0f;
	}

    public void Compare(GameObject attackCard, GameObject defenseCard)
	{
		Data.ElementalData elementData = Data.Database.Instance.GetData<Data.ElementalData>();

        Data.Element attackElement = GetElement(attackCard);
        Data.Element defenseElement = GetElement(defenseCard);

        // Each lookup is indexed [own element, opposing element]. For example, if the table gives
        // 1.5 for Red against Green and 0.5 for Green against Red, a Red attacker on a Green
        // defender gets 1.5 and 0.5, or 0.5 and 1.5 while reversed.
        float elementalMultiplier = elementData[attackElement, defenseElement];
        float defenseElementalMultiplier = elementData[defenseElement, attackElement];

        if (AreElementsReversed)
        {
            Utilities.Swap(ref elementalMultiplier, ref defenseElementalMultiplier);
        }

        AttackCardMultiplier = elementalMultiplier;
        DefenseCardMultiplier = defenseElementalMultiplier;

        // If either multiplier is exactly 1, PlayElementAnimation is never called, so the card
        // damage is left unchanged. The same end-of-frame notification is used when the animation
        // returns false.
        if( AttackCardMultiplier == 1.0f || DefenseCardMultiplier == 1.0f || 
            !PlayElementAnimation(attackCard, attackElement, defenseCard, defenseElement) ) {
            Utilities.InvokeEndOfFrame(GameContext.Instance.Controller, "OnElementalComparisonFinished");
        }
    }

    public void EndTurn() 
	{
        AttackCardMultiplier = 1.0f;
        DefenseCardMultiplier = 1.0f;
	}

    /// <summary>
    /// Falls back to Element.None for a missing card or one without a CardPopulator, and None has
    /// no animation resource.
    /// </summary>
    private Data.Element GetElement(GameObject card) {
        Data.Element returnValue = Data.Element.None;
        if( card != null ) {
            CardPopulator cardPopulator = card.GetComponent<CardPopulator>();
            if( cardPopulator != null ) {
                returnValue = cardPopulator.CardElement;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Reads the current buff state, so the buff must already be added or removed before calling.
    /// Each trigger set clears the opposite one so a stale trigger cannot fire later.
    /// </summary>
    public void ActivateReverseElement(GameDeck deck, bool activate)
    {
        if (AreElementsReversed)
        {
            ElementalChartAnimator.SetTrigger("reverse_element");
            ElementalChartAnimator.ResetTrigger("unreverse_element");
        }
        else
        {
            ElementalChartAnimator.SetTrigger("unreverse_element");
            ElementalChartAnimator.ResetTrigger("reverse_element");
        }

        if (activate)
        {
            deck.OnHandSkillActivated();
        }
        else
        {
            deck.OnHandSkillDeactivated();
        }
    }

    private bool PlayElementAnimation(GameObject attackCard, Data.Element attackElement, GameObject defenseCard, Data.Element defenseElement) {
        bool returnValue = false;
 
        ElementAnimationResource attackResource = GetElementAnimationResource(attackElement);
        ElementAnimationResource defenseResource = GetElementAnimationResource(defenseElement);

        // Both elements need a resource; None or any unlisted element returns false with nothing
        // changed.
        if( attackResource != null && defenseResource != null ) {
	        SetElementalMultiplier(attackCard, AttackCardMultiplier);
	        SetElementalMultiplier(defenseCard, DefenseCardMultiplier);

            AttackElementImage.sprite = attackResource.ChartImage;
            DefenseElementImage.sprite = defenseResource.ChartImage;

	        // worldPositionStays true keeps each card at its current screen position as it moves
	        // under its locator.
	        attackCard.transform.SetParent(AttackCardElementalClashLocator, true);
	        attackCard.GetComponent<UITweenTransform>().Begin();
	        defenseCard.transform.SetParent(DefenseCardElementalClashLocator, true);
	        defenseCard.GetComponent<UITweenTransform>().Begin();

            bool wasReversed = AreElementsReversed;

            if (wasReversed)
            {
                //we need to reset the chart first 
                ElementalChartAnimator.SetTrigger("reset_reverse");
            }

            // Ties go to the else branch, so equal multipliers play as a defense win.
            if (AttackCardMultiplier > DefenseCardMultiplier)
	        {
	            ElementalChartAnimator.SetTrigger("win");
	            attackCard.GetComponent<Animator>().Play("gamecard_element_clash_win");
	            defenseCard.GetComponent<Animator>().Play("gamecard_element_clash_lose");
                ArrowImage.sprite = attackResource.ArrowImage;
                attackCard.GetComponent<CardEffectAnimations>().CreateAtElemental(attackResource.ClashEffect);
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/Comparison/Good");
            }
	        else
	        {
	            ElementalChartAnimator.SetTrigger("lose");
	            attackCard.GetComponent<Animator>().Play("gamecard_element_clash_lose");
	            defenseCard.GetComponent<Animator>().Play("gamecard_element_clash_win");
                ArrowImage.sprite = defenseResource.ArrowImage;
                defenseCard.GetComponent<CardEffectAnimations>().CreateAtElemental(defenseResource.ClashEffect);
                PersistentObjectComponent<AudioManager>.Instance.PlaySFX("BattleAudio:SFX/Battle/Comparison/Bad");
            }

            ElementalStaticChartAnim.PlayIntro();
	        ElementalChartAnimator.Play("element_clash_intro");

            returnValue = true;
        }

        return returnValue;
    }

    private void SetElementalMultiplier(GameObject card, float multiplier) {
        EffectContainer container = card.GetComponent<EffectContainer>();
        // Damage is read before and after the multiplier is applied so only the elemental part is
        // shown, e.g. 100 becoming 150 passes 50 to SetDamage.
        int prevElemDamage = container.PlaySkill.CalculatedDamage;
        container.PlaySkill.AddElementalMultiplier(multiplier);
        int newElemDamage = container.PlaySkill.CalculatedDamage;
        int elemDamageDiff = newElemDamage - prevElemDamage;

        CardAttaboys attaboys = card.GetComponent<CardAttaboys>();
        attaboys.SetDamage(elemDamageDiff);
    }

    void Awake()
    {
        GameContext.Instance.ElementManager = this;
    }

    void OnDestroy()
    {
        // Instance is null-checked because it may already be gone; otherwise the reference to this
        // component is cleared.
        GameContext gameContext = GameContext.Instance;

        if (gameContext != null)
        {
            gameContext.ElementManager = null;
        }
    }

    private ElementAnimationResource GetElementAnimationResource( Data.Element element ) {
        switch(element) {
            case Data.Element.Blue:
                return BlueElement;
            case Data.Element.Green:
                return GreenElement;
            case Data.Element.Red:
                return RedElement;
            case Data.Element.Yellow:
                return YellowElement;
        }
        return null;
    }

}
