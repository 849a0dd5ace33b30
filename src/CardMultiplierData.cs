/*
 * Holds six damage multipliers, one for each card in the two three-card hands. A card's hand skill
 * can set them for itself, for its own hand or for the opposing hand. An optional predicate
 * filters which card objects receive the value.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(CardMultiplierCollection))]
public class CardMultiplierData : MonoBehaviour {
    public enum Deck {
        Attack,
        Defense,
    }

    public Deck DeckIndex { get; set; }
    public Deck OpposingDeckIndex {
        get { return DeckIndex == Deck.Attack ? Deck.Defense : Deck.Attack; }
    }
    public int HandIndex { get; set; }
    public int Index {
        get { return GetIndex(DeckIndex, HandIndex); }
    }

    public float[] GivenMultipliers { get; private set; }

    private void Awake() {
        GivenMultipliers = new float[6];
        GivenMultipliers.Set(1f);
    }

    public void SetMultiplier(Data.HandSkillTarget target, float multiplier, Predicate<GameObject> predicate = null) {
        // Resetting all six to 1 first means only the latest call's target and value remain; they
        // are never combined with earlier calls.
        GivenMultipliers.Set(1f);

        switch(target) {
            case Data.HandSkillTarget.Self:
                if (predicate == null || predicate(GetCard(DeckIndex, HandIndex))) {
                    GivenMultipliers[Index] = multiplier;
                }
                break;
            case Data.HandSkillTarget.AlliedDeck:
                SetMultiplierForDeck(DeckIndex, multiplier, predicate);
                break;
            case Data.HandSkillTarget.OpposingDeck:
                SetMultiplierForDeck(OpposingDeckIndex, multiplier, predicate);
                break;
            default:
                break;
        };
    }

    private void SetMultiplierForDeck(Deck deck, float multiplier, Predicate<GameObject> predicate) {
        for (int i = 0; i < 3; i++) {
            if (predicate == null || predicate(GetCard(deck, i))) {
                int index = GetIndex(deck, i);
                GivenMultipliers[index] = multiplier;
            }
        }
    }

    /// <summary>
    /// Attack is 0 and Defense is 1, so slots 0–2 belong to the attack hand and 3–5 to the defense
    /// hand. For example, defense hand index 2 maps to slot 5.
    /// </summary>
    private int GetIndex(Deck deck, int handIndex) {
        return (int)deck * 3 + handIndex;
    }

    /// <summary>
    /// Finds the hand card whose own multiplier data reports this slot, or returns null, which the
    /// predicate then receives.
    /// </summary>
    private GameObject GetCard(Deck deckIndex, int handIndex) {
        GameDeck deck = deckIndex == Deck.Attack ? (GameDeck)GameContext.Instance.AttackDeck : GameContext.Instance.DefenseDeck;
        foreach (var card in deck.Hand) {
            var cardData = card.GetComponent<CardMultiplierData>();
            if (cardData.Index == GetIndex(deckIndex, handIndex)) {
                return card;
            }
        }
        return null;
    }
}
