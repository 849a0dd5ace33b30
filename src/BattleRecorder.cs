/*
 * Records one battle and exports it as a flat key/value dictionary. Initialise captures the random
 * seed and the card IDs of both decks, each OnEndTurn call appends one Turn entry, and the health
 * handlers subscribed in Start add up the damage each side takes. ToDictionary then merges the
 * monster and city stats as they are at that moment with the accumulated damage, the decks, the
 * seed and one dictionary per turn. Awake creates the turn list so it exists before any OnEndTurn
 * call adds to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleRecorder : MonoBehaviour
{
    /// <summary>
    /// Turns in the order OnEndTurn was called.
    /// </summary>
    private List<Turn> Turns { get; set;}
    private int Seed { get; set; }
    /// <summary>
    /// Sum of health losses only; healing never reduces it.
    /// </summary>
    private int MonsterAccumulatedDamage { get; set; }
    /// <summary>
    /// Card IDs in the deck list's order at the time Initialise ran; null until then, and a null
    /// here is exported as a null value.
    /// </summary>
    private int[] MonsterDeck { get; set; }
    private int CityAccumulatedDamage { get; set; }
    private int[] CityDeck { get; set; }
    
    private void Awake()
    {
        Turns = new List<Turn>();
    }
    
    private void Start()
    {
        GameContext Context = GameContext.Instance;
        
        // Monster and City must already be registered in GameContext when Start runs, or these
        // lines throw.
        Context.Monster.GetComponent<HealthComponent>().OnHealthChanged += OnMonsterHealthChanged;
        Context.City.GetComponent<HealthComponent>().OnHealthChanged += OnCityHealthChanged;
    }
    
    public void Initialise()
    {
        // Reads the global Random seed as it stands when Initialise is called.
        Seed = UnityEngine.Random.seed;

        GameContext context = GameContext.Instance;

        List<GameObject> monsterDeck = context.AttackDeck.Deck;
        MonsterDeck = new int[monsterDeck.Count];
        // Every deck entry must carry a CardPopulator with a Card, or the ID copy throws.
        for (int i = 0; i < MonsterDeck.Length; ++i)
        {
            MonsterDeck[i] = monsterDeck[i].GetComponent<CardPopulator>().Card.CardID;
        }

        List<GameObject> cityDeck = context.DefenseDeck.Deck;
        CityDeck = new int[cityDeck.Count];
        for (int i = 0; i < CityDeck.Length; ++i)
        {
            CityDeck[i] = cityDeck[i].GetComponent<CardPopulator>().Card.CardID;
        }
    }
    
    public void OnEndTurn()
    {
        Turn turn = new Turn();
        // Turn is a class, so the fields filled in below still reach the entry already added to
        // the list.
        Turns.Add(turn);
        
        GameContext context = GameContext.Instance;
        
        turn.Action = context.Controller.SelectedAction;
        
        turn.IsMonsterFirst = context.Controller.TurnController.IsMonsterFirst;
        
        // Only Card actions record an attack card; for any other action AttackCard keeps its
        // constructor value of -1.
        if (turn.Action == BattleController.MonsterAction.Card)
        {
            turn.AttackCard = context.AttackDeck.CurrentCard.GetComponent<CardPopulator>().Card.CardID;
        }
        
        // The defense card is recorded on every turn, so DefenseDeck.CurrentCard must be set
        // whenever OnEndTurn runs.
        turn.DefenseCard = context.DefenseDeck.CurrentCard.GetComponent<CardPopulator>().Card.CardID;
        
        turn.InteractionResult = context.InteractionsManager.InteractionResult.Percentage;
    }
    
    private void OnMonsterHealthChanged(HealthComponent health, int delta)
    {
        // A negative delta is a loss: a delta of -15 adds 15, and a delta of +10 is ignored.
        if (delta < 0)
        {
            MonsterAccumulatedDamage += Mathf.Abs(delta);
        }
    }
    
    private void OnCityHealthChanged(HealthComponent health, int delta)
    {
        if (delta < 0)
        {
            CityAccumulatedDamage += Mathf.Abs(delta);
        }
    }

    /// <summary>
    /// Health values are read at call time, not at Initialise. Keys carry Monster., City. or
    /// Battle. prefixes, and because Dictionary.Add throws on a duplicate key, each key must stay
    /// unique across the helpers.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
    {
        GameContext context = GameContext.Instance;
        
        Dictionary<string, object> data = new Dictionary<string, object>();
        
        GetMonsterData(context, data);
        GetCityData(context, data);
        
        data.Add("Battle.Seed", Seed);
        
        List<Dictionary<string, object>> turns = new List<Dictionary<string, object>>();
        foreach (Turn turn in Turns)
        {
            turns.Add(turn.ToDictionary());
        }
        // Holds the list of per-turn dictionaries in play order.
        data.Add("Battle.Turns", turns);
        
        return data;
    }
    
    private void GetMonsterData(GameContext context, Dictionary<string, object> data)
    {
        HealthComponent monsterHealth = context.Monster.GetComponent<HealthComponent>();
        data.Add("Monster.ID", context.Monster.Monster.MonsterID);
        data.Add("Monster.Level", context.Monster.Monster.Level);
        data.Add("Monster.MaxHealth", monsterHealth.MaxHealth);
        data.Add("Monster.CurrentHealth", monsterHealth.CurrentHealth);
        data.Add("Monster.AccumulatedDamage", MonsterAccumulatedDamage);
        data.Add("Monster.Deck", MonsterDeck);
    }
    
    private void GetCityData(GameContext context, Dictionary<string, object> data)
    {
        HealthComponent cityHealth = context.City.GetComponent<HealthComponent>();
        data.Add("City.Level", context.City.Level);
        data.Add("City.MaxHealth", cityHealth.MaxHealth);
        data.Add("City.CurrentHealth", cityHealth.CurrentHealth);
        data.Add("City.AccumulatedDamage", CityAccumulatedDamage);
        data.Add("City.Deck", CityDeck);
    }
    
    private class Turn
    {
        public BattleController.MonsterAction Action;
        public bool IsMonsterFirst;
        public int AttackCard;
        public int DefenseCard;
        public float InteractionResult;
        
        public Turn()
        {
            Action = BattleController.MonsterAction.None;
            IsMonsterFirst = false;
            // A value of -1 marks a card that was not recorded for this turn.
            AttackCard = -1;
            DefenseCard = -1;
            InteractionResult = 0.0f;
        }
        
        public Dictionary<string, object> ToDictionary()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // Action is stored as the enum value itself, not as a string or a number.
            data.Add("Action", Action);
            data.Add("IsMonsterFirst", IsMonsterFirst);
            data.Add("AttackCard", AttackCard);
            data.Add("DefenseCard", DefenseCard);
            data.Add("InteractionResult", InteractionResult);
            return data;
        }
    }
}
