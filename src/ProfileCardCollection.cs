using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Profile;

using MelriLor.Core;
using MelriLor.Core.Storage;

/// <summary>
/// Ids of cards the player has not yet seen. Duplicates are allowed, and Remove only drops one
/// occurrence at a time.
/// </summary>
public class ProfileNewCardList
{
    private List<int> m_newCards;
    private ProfileCardCollection m_parent;

    public ProfileNewCardList(ProfileCardCollection parent)
    {
        m_parent = parent;
        m_newCards = new List<int>();
    }

    public ProfileCardCollection Collection
    {
        get { return m_parent; }
    }

    public List<int> CardList
    {
        // Returns a copy, so changes made by the caller do not reach the stored list.
        get { return new List<int>(m_newCards); }
    }

    public bool HasNewCards
    {
        get { return (m_newCards.Count > 0); }
    }

    public int NumberNewCards
    {
        get { return m_newCards.Count; }
    }

    public void FlagCardNew(int cardId)
    {
        m_newCards.Add(cardId);
        if (m_parent.OnNewCardCountChanged != null)
        {
            m_parent.OnNewCardCountChanged();
        }
    }

    public void FlagCardSeen(int cardId)
    {
        m_newCards.Remove(cardId);
        if (m_parent.OnNewCardCountChanged != null)
        {
            m_parent.OnNewCardCountChanged();
        }
    }

    public void ClearAll()
    {
        m_newCards.Clear();
        if (m_parent.OnNewCardCountChanged != null)
        {
            m_parent.OnNewCardCountChanged();
        }
    }
}

/// <summary>
/// Card id list with an optional duplicate rule and a soft size limit. A limit of zero or less
/// means no limit.
/// </summary>
public class ProfileCardList : IList<int>
{
    private ProfileCardCollection m_parent;
    private List<int> m_cards;
    private bool m_allowDuplicates;
    private int m_limit;

    public ProfileCardList(ProfileCardCollection parent, bool allowDuplicates, int limit)
    {
        m_parent = parent;
        m_allowDuplicates = allowDuplicates;
        m_limit = limit;
        if (m_limit > 0)
        {
            // The limit is only used to size capacity up front. It never caps the number of cards.
            m_cards = new List<int>(m_limit);
        }
        else
        {
            m_cards = new List<int>();
        }
    }

    IEnumerator<int> IEnumerable<int>.GetEnumerator()
    {
        return m_cards.GetEnumerator();
    }

    public ProfileCardCollection Collection
    {
        get { return m_parent; }
    }

    /// <summary>
    /// Adds a card, returns true if the card was added and we're not at the limit, returns false if we're over the card limit
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public bool AddCard(int cardId)
    {
        if (!m_allowDuplicates && m_cards.Contains(cardId))
        {
            return false;
        }

        m_cards.Add(cardId);

        // The card is always added once it passes the duplicate check. False means the list has
        // reached or passed the limit. For example, with a limit of 12, the 12th add returns
        // false. A rejected duplicate also returns false.
        return !(m_limit > 0 && m_cards.Count >= m_limit);
    }

    /// <summary>
    /// Inserts a card at a given point, returns true if the card was added and we're not at the limit, returns false if we're over the card limit
    /// </summary>
    /// <param name="cardId"></param>
    /// <returns></returns>
    public bool InsertCard(int index, int cardId)
    {
        if (!m_allowDuplicates && m_cards.Contains(cardId))
        {
            // Unlike AddCard, a rejected duplicate returns true here.
            return true;
        }

        m_cards.Insert(index, cardId);

        return !(m_limit > 0 && m_cards.Count >= m_limit);
    }

    public void RemoveCard(int card)
    {
        m_cards.Remove(card);
    }

    public void RemoveCardAt(int index)
    {
        m_cards.RemoveAt(index);
    }

    public int Count
    {
        get { return m_cards.Count; }
    }

    public bool ContainsCard(int cardId)
    {
        return m_cards.Contains(cardId);
    }

    public int[] CardArray
    {
        get { return m_cards.ToArray(); }

        // Sets whole array from array. Will be upsized to minimum capacity if becomes bigger and will never shrink.
        set
        {
            m_cards.Clear();
            m_cards.AddRange(value);
            if (m_cards.Capacity < m_limit)
            {
                m_cards.Capacity = m_limit;
            }
        }
    }

    public List<int> Cards
    {
        get { return m_cards; }
    }

    public int this[int index]
    {
        get { return m_cards[index]; }
        set { m_cards[index] = value; }
    }

    public int CardLimit
    {
        get { return m_limit; }
        set { m_limit = value; }
    }

    public bool IsOverfull
    {
        // A limit of zero or less means no limit, so such a list is never overfull.
        get { return (m_limit > 0 && m_cards.Count > m_limit); }
    }

    public void Clear()
    {
        m_cards.Clear();
        // -1 stands for no limit, so lists are unlimited until InitialiseDefaults or Load sets new
        // limits.
        m_limit = -1;
    }

    public void LoadFromPrivateUserState(object encodedIds)
    {
        // Replaces the list object itself. The duplicate and limit rules are not applied to the
        // decoded ids, and the capacity set up in the constructor is lost.
        m_cards = CardEncodingHelper.DecodeCardIDsFromString((string)encodedIds);
    }

    #region IList<int>

    public void Add(int item)
    {
        // The result of AddCard is thrown away, so callers of the IList interface cannot tell that
        // a duplicate was rejected.
        AddCard(item);
    }

    public bool Contains(int item)
    {
        return m_cards.Contains(item);
    }

    public void CopyTo(int[] array, int arrayIndex)
    {
        m_cards.CopyTo(array, arrayIndex);
    }

    public bool IsReadOnly
    {
        get { return false; }
    }

    public bool Remove(int item)
    {
        return m_cards.Remove(item);
    }

    public int IndexOf(int item)
    {
        return m_cards.IndexOf(item);
    }

    public void Insert(int index, int item)
    {
        // Bypasses the duplicate rule that InsertCard enforces.
        m_cards.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        m_cards.RemoveAt(index);
    }

    public IEnumerator GetEnumerator()
    {
        return m_cards.GetEnumerator();
    }

    #endregion
}

public class ProfileCardCollection : ProfileComponent
{
    private ProfileCardList m_collection;
    private ProfileCardList m_inventory;
    private ProfileCardList m_deck;
    private ProfileNewCardList m_newCards;

    private string m_name;

    public Action OnCardsUpdated;
    public Action OnNewCardCountChanged;

    public ProfileCardCollection(string name) 
    {
        m_name = name;
        m_collection = new ProfileCardList(this, false, -1);
        m_inventory = new ProfileCardList(this, true, -1);
        // Only the collection forbids duplicates. Inventory and deck may repeat ids, and the deck
        // starts with a limit of MaxDeckSize.
        m_deck = new ProfileCardList(this, true, Profile.PlayerProfile.MaxDeckSize);
        m_newCards = new ProfileNewCardList(this);
    }

    public ProfileCardList Collection
    {
        get { return m_collection; }
    }

    public ProfileCardList Inventory
    {
        get { return m_inventory; }
    }

    public ProfileCardList Deck
    {
        get { return m_deck; }
    }

    public ProfileNewCardList NewCards
    {
        get { return m_newCards; }
    }

    public void InvokeCardsUpdated()
    {
        if (OnCardsUpdated != null)
        {
            OnCardsUpdated();
        }
    }

    public override void Load()
    {
        Log.Debug(string.Format("Loading {0}", m_name));

        DictionaryValue collectionData;
        // No stored entry leaves the lists empty and their limits unchanged.
        if (KeyValueStorage.TryGetKeyValue(m_name, out collectionData))
        {
            // Limits are restored before the cards. The card loads replace the lists without
            // checking either limit.
            Inventory.CardLimit = (int)collectionData["InvLimit"];
            Deck.CardLimit = (int)collectionData["DeckLimit"];

            Collection.LoadFromPrivateUserState((string)collectionData["Col"]);
            Inventory.LoadFromPrivateUserState((string)collectionData["Inv"]);
            Deck.LoadFromPrivateUserState((string)collectionData["Deck"]);
        }
    }

    public override void Save()
    {
        Log.Debug(string.Format("Saving {0}", m_name));

        Dictionary<string, Value> collectionData = new Dictionary<string, Value>();

        collectionData["Col"] = CardEncodingHelper.EncodeCardIDsToString(m_collection.Cards);
        collectionData["Inv"] = CardEncodingHelper.EncodeCardIDsToString(m_inventory.Cards);
        collectionData["Deck"] = CardEncodingHelper.EncodeCardIDsToString(m_deck.Cards);
        collectionData["InvLimit"] = m_inventory.CardLimit;
        collectionData["DeckLimit"] = m_deck.CardLimit;

        KeyValueStorage.SetDictionary<Value>(m_name, collectionData);
    }

    /// <summary>
    /// Clears the card inventory, deck and collection.  Not meant to be used outside of Reset or debugging.
    /// </summary>
    public void Clear()
    {
        m_collection.Clear();
        m_inventory.Clear();
        m_deck.Clear();
    }

    /// <summary>
    /// ProfileCardCollection data is flattened out into ProfileCardList objects, no need to do anything here!
    /// </summary>
    /// <param name="data"></param>
    public override void LoadFromPrivateUserState(object data)
    {
    }

    public override void UpgradeProfile(int currentVersion, int newVersion)
    {
    }

    /// <summary>
    /// ProfileCardCollection data is flattened out into ProfileCardList objects, no need to do anything here!
    /// </summary>
    /// <returns></returns>
    public override object SaveToPrivateUserState()
    {
        return null;
    }
}
