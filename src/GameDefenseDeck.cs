/*
 * Builds and runs the defence side's deck. Initialise registers the deck in GameContext and
 * creates one hidden card object per defence-card index, topping short lists up with random cards.
 * Start then attaches play and hand skill effects that treat the city as user and the monster as
 * target. Dealt Stealth cards are marked stealthed, which later suppresses their chosen-card
 * sound. The AI picks only from hand cards that are not combusted, and the turret methods advance
 * the event timeline themselves when no turret animation runs.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(DefenseDeckAnimations))]
public class GameDefenseDeck : GameDeck
{
    public GameDefenseDeckAI AI;
    protected override GameDeck OpposingDeck { get { return GameContext.Instance.AttackDeck; } }

    protected override void Initialise()
    {
        GameContext.Instance.DefenseDeck = this;

        // Check for 0 card error state
        List<int> defenseCards = new List<int>(GameDeckCardManager.DefenseCards);
        // Any deck with fewer than MaxDeckSize cards, not only an empty one, is topped up with
        // random picks; the indices go to a copy, so the profile's or opponent's list stays as it is.
        if(defenseCards.Count < Profile.PlayerProfile.MaxDeckSize)
        {
            Data.DefenseCardData defenseCardData = Data.Database.Instance.GetData<Data.DefenseCardData>();
            while(defenseCards.Count < Profile.PlayerProfile.MaxDeckSize)
            {
                // Random.Range with int arguments excludes the upper bound, so each pick is a
                // valid index from 0 to Count - 1; duplicates are possible.
                int index = Random.Range(0, defenseCardData.Count);
                defenseCards.Add(index);
            }
            Debug.LogWarning("Defense deck initialised with 0 cards. Adding random cards to maintain stability");
        }

        Data.DefenseCardData data = Data.Database.Instance.GetData<Data.DefenseCardData>();
        foreach (int index in defenseCards)
        {
            GameObject cardObject = GameObject.Instantiate(CardTemplate) as GameObject;
            cardObject.transform.SetParent(this.transform, false);

            DefenseCardPopulator card = cardObject.GetComponent<DefenseCardPopulator>();
            // Each index selects a row of the defence card data; the populator, multiplier and
            // animation components must all be on CardTemplate.
            card.Card = data[index];
            card.Refresh();

            CardMultiplierData multiplierData = cardObject.GetComponent<CardMultiplierData>();
            // Marks the card as belonging to the defence deck in its multiplier data.
            multiplierData.DeckIndex = CardMultiplierData.Deck.Defense;

            CardAnimEvents animEvents = cardObject.GetComponent<CardAnimEvents>();
            animEvents.Deck = this;

            Deck.Add(cardObject);
            // Cards start hidden until they are dealt.
            cardObject.SetVisible(false);
        }
        if (GameDeckCardManager.ShuffleDefenseCards)
        {
            // Shuffling only reorders Deck; the same card objects are kept.
            Deck.Shuffle();
        }
    }

    protected override void OnCardDealt(GameObject card)
    {
        base.OnCardDealt(card);
        DefenseCardPopulator populator = card.GetComponent<DefenseCardPopulator>();
        if(populator.Card.HandSkill.Type == Data.HandSkillType.Stealth)
        {
            populator.Stealthed = true;
        }
    }

    void Start()
    {
        GameContext context = GameContext.Instance;
        GameObject city = context.City.gameObject;
        GameObject monster = context.Monster.gameObject;

        foreach (GameObject cardObject in Deck)
        {
            EffectContainer container = cardObject.GetComponent<EffectContainer>();

            // City, Monster and EffectFactory must already be set in GameContext when this Start
            // runs.
            container.PlaySkill = context.EffectFactory.CreatePlaySkillEffect(cardObject, city, monster);
            container.HandSkill = context.EffectFactory.CreateHandSkillEffect(cardObject, city, monster);
        }
    }

    void OnDestroy()
    {
        GameContext context = GameContext.Instance;
        if (context != null)
        {
            context.DefenseDeck = null;
        }
    }

    public void ChooseCard()
    {
        List<GameObject> validCards = new List<GameObject>();
        // Filter cards so we only begin the selction process on cards that aren't combusted
        foreach(GameObject card in Hand)
        {
            EffectContainer container = card.GetComponent<EffectContainer>();
            CombustEffect combustEffect = container.HandSkill as CombustEffect;
            // Cards whose hand skill is not a CombustEffect, including cards with a null hand
            // skill, always count as valid.
            if(combustEffect == null || combustEffect.Combusted == false)
            {
                validCards.Add(card);
            }
        }

        GameObject cardObject = AI.SelectCard(validCards);
        if(cardObject != null)
        {
            ChooseCard(cardObject);
        }
        else
        {
            Debug.LogError("Could not select any card!");
        }
    }

    protected override void OnCardChosen()
    {
        if(CurrentCard == null)
        {
            Debug.DebugBreak();
        }

        if(AudioLibrary != null)
        {
            DefenseCardPopulator card = CurrentCard.GetComponent<DefenseCardPopulator>();
            if(!card.Stealthed)
            {
                // The sound is chosen by the name of the card's flavour sprite; stealthed cards
                // play none.
                AudioLibrary.PlayCardSFX(card.FlavourImage.sprite.name);
            }
        }
    }

    public void ShowTurrets()
    {
        GameContext context = GameContext.Instance;
        Data.DefenseCard card = CurrentCard.GetComponent<DefenseCardPopulator>().DefenseCard;
        CityAttackAnimation container = context.City.GetComponent<CityAttackAnimation>();
        
        container.SpawnTurret(card);
        
        GameObject turret = container.ShowTurret();
        // The explicit bool cast uses Unity's object test, so a null or destroyed turret makes the
        // timeline move on here without a turret animation.
        if (!(bool)turret)
        {
            context.Controller.EventTimelineManager.AdvanceCurrentTimeline();
        }
    }

    public void HideTurrets()
    {
        GameContext context = GameContext.Instance;
        CityAttackAnimation container = context.City.GetComponent<CityAttackAnimation>();

        // When HideTurret reports false, the timeline is advanced here.
        if(!container.HideTurret())
        {
            context.Controller.EventTimelineManager.AdvanceCurrentTimeline();
        }
    }

    protected override void ShowPoisonAttaboys(BattleEffect currentEffect)
    {
        PoisonEffect poisonEffect = currentEffect.Effect as PoisonEffect;
        // Only poison play skills report to the monster's poison attaboys.
        if(poisonEffect != null)
        {
            var poisonAttaboys = GameContext.Instance.HUD.AttaboyManager.MonsterPoisonAttaboys;
            poisonAttaboys.OnPoisonInflicted(poisonEffect.Buff);
        }
    }
}
