/*
 * Holds the buffs attached to a Unity object in a list that Awake creates. AddBuff and
 * RemoveExpiredBuffs pair each list change with the buff's own hook and an event on the shared
 * BuffEventManager; the other members scan the list by type or origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuffList : MonoBehaviour, IEnumerable
{
	private List<Buff> Buffs { get; set; }

	private void Awake()
	{
		Buffs = new List<Buff>();
	}

	public IEnumerator GetEnumerator()
	{
		return Buffs.GetEnumerator();
	}

	public void AddBuff(Buff buff)
	{
		Buffs.Add(buff);
		buff.OnActivated();
	   buff.FireOnActivatedEvent(GameContext.Instance.BuffEventManager);
	}

	public List<Buff> RemoveExpiredBuffs()
	{
		var buffEventManager = GameContext.Instance.BuffEventManager;
		// Expired buffs are taken out of the list before their deactivation hooks and events run,
		// and the same list is returned to the caller.
		List<Buff> removedBuffs = Buffs.RemoveIf(buff => buff.Expired);
		foreach(var buff in removedBuffs)
		{
		  buff.OnDeactivated();
		  buff.FireOnDeactivatedEvent(buffEventManager);
		}
		return removedBuffs;
	}

	public bool Contains<T>() where T : Buff
	{
		foreach (Buff buff in Buffs)
		{
			if (buff is T)
			{
				return true;
			}
		}
		return false;
	}

	public bool Contains(Buff.BuffType type, Buff.BuffOrigin origin)
	{
		foreach (Buff buff in Buffs)
		{
			if (buff.Type == type && buff.Context.Origin == origin)
			{
				return true;
			}
		}
		return false;
	}

	public T Get<T>() where T : Buff
	{
		// Scans in insertion order and returns the first buff that is a T or a subclass of T, or
		// null if none matches.
		foreach (Buff buff in Buffs)
		{
			if (buff is T)
			{
				return (buff as T);
			}
		}
		return default(T);
	}

	public T[] GetAll<T>() where T : Buff
	{
		List<T> list = new List<T>();
		foreach (Buff buff in Buffs)
		{
			if (buff is T)
			{
				list.Add(buff as T);
			}
		}
		return list.ToArray();
	}

	public int Count<T>() where T : Buff
	{
		int num = 0;
		foreach (Buff buff in Buffs)
		{
			if (buff is T)
			{
				num++;
			}
		}
		return num;
	}

	public int Count()
	{
		// Buffs stays null until Awake runs, so this returns 0 at that point rather than throwing.
		if (Buffs == null)
		{
			return 0;
		}
		return Buffs.Count;
	}
}
