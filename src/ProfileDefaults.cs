/*
 * Asset with the starting profile values: typed key/value lists held as strings, plus the
 * inventory size, card inventories, deck contents and limits, and default monsters.
 */
using UnityEngine;
using MelriLor.Core.Storage;

public class ProfileDefaults : ScriptableObject
{
    [System.Serializable]
    public class ProfileValue
    {
        public string Key;
        public string Value;

        public ProfileValue()
        { }
    }

    public int ProfileVersion;

    public ProfileValue[] Integers;
    public ProfileValue[] Floats;
    public ProfileValue[] Bools;
    public ProfileValue[] Strings;
    public ProfileValue[] Longs;

    public int InventorySize;

    public int[] AttackCardInventory;

    public int[] DefenseCardInventory;

    public int AttackDeckLimit;
    public int[] AttackDeck;

    public int DefenseDeckLimit;
    public int[] DefenseDeck;

    public int[] DefaultMonsters;
}
