/*
 * Base ScriptableObject holding one asset of type T for each of the four named monsters, looked up
 * by Data.MonsterID or by an int cast to it. An ID outside the four cases yields default(T), which
 * is null for reference types.
 */
using UnityEngine;

public abstract class IMonsterResourceLibrary<T> : ScriptableObject
{
	public T Boathead;
	public T Ferocious;
	public T Reginald;
	public T Shigoto;
	
	public T this[int monsterID]					{ get { return this[(Data.MonsterID)monsterID]; } }
	
	public T this[Data.MonsterID monsterID]
	{
		get
		{
			switch (monsterID)
			{
			case Data.MonsterID.Boathead:			return Boathead;
			case Data.MonsterID.Ferocious:			return Ferocious;
			case Data.MonsterID.Reginald:			return Reginald;
			case Data.MonsterID.Shigoto:			return Shigoto;
			}
			return default(T);
		}
	}
}
