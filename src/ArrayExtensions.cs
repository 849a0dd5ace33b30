/*
 * Generic helpers for arrays and List<T>: element casting, null-aware membership, filling, random
 * picks and removal, and in-place shuffling. Every random choice goes through
 * UnityEngine.Random.Range with integer bounds, whose upper bound is exclusive, so each drawn
 * index is valid. The pick helpers return default(T) for a null or empty collection instead of
 * throwing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class ArrayExtensions
{
    public static T[] Cast<T>(this System.Array values)
    {
        T[] vals = new T[values.Length];
        for(int i = 0; i < values.Length; ++i)
        {
            // GetValue boxes each element, and the cast throws InvalidCastException when an
            // element is not a T.
            vals[i] = (T)values.GetValue(i);
        }

        return vals;
    }
    
    public static bool Contains<T>(this T[] values, T element)
    {
        foreach(T v in values)
        {
            // A null element matches only a null search value, so null entries never throw and
            // Contains(null) can find them.
            if(v != null &&  v.Equals(element))
            {
                return true;
            }
            else if(v == null && element == null)
            {
                return true;
            }
        }

        return false;
    }

    public static T GetRandom<T>(this T[] values)
    {
        if(values == null || values.Length == 0)
        {
            return default(T);
        }

        int r = UnityEngine.Random.Range(0, values.Length);
        return values[r];
    }

    public static void Set<T>(this T[] values, T value)
    {
        for(int i = 0; i < values.Length; ++i)
        {
            values[i] = value;
        }
    }

    public static void Shuffle<T>(this List<T> list)  
    {  
        for(int i = 0; i < list.Count; ++i) 
        { 
            T swap = list[i];
            // The swap partner is drawn from i to Count-1, never from slots already fixed, so each
            // index settles once, as in a Fisher-Yates pass.
            int randomInd = UnityEngine.Random.Range(i, list.Count);
            list[i] = list[randomInd];
            list[randomInd] = swap;
        }
    }

    public static void RemoveRange<T>(this List<T> list, List<T> items)
    {
        foreach(T item in items)
        {
            list.Remove(item);
        }
    }

    public static List<T> RemoveIf<T>(this List<T> list, Predicate<T> pred)
    {
        List<T> removed = new List<T>();

        foreach(T item in list)
        {
            if(pred(item))
            {
                removed.Add(item);
            }
        }

        // Matches are gathered before removing because changing the list inside the foreach would
        // break the enumerator; every duplicate is collected, so this pass deletes each copy.
        list.RemoveRange(removed);

        return removed;
    }

    public static T GetRandom<T>(this List<T> values)
    {
        if(values == null || values.Count == 0)
        {
            return default(T);
        }

        int r = UnityEngine.Random.Range(0, values.Count);
        return values[r];
    }

    public static T RemoveRandom<T>(this List<T> values)
    {
        if(values == null || values.Count == 0)
        {
            return default(T);
        }

        int r = UnityEngine.Random.Range(0, values.Count);
        T value = values[r];
        values.RemoveAt(r);

        return value;
    }

    public static void RemoveLast<T>(this List<T> values)
    {
        if(values.Count > 0)
        {
            values.RemoveAt(values.Count - 1);
        }
    }
}
