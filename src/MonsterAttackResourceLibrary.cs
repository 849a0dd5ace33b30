/*
 * Pairs each named attack effect resource with the monster attack animation to play.
 * GetAttackAnimation scans the entries in order and returns the first name match; when none
 * matches, it logs an error and returns Attack01.
 */
using UnityEngine;

[System.Serializable]
public class MonsterAttackResource : NamedResource
{
	public MonsterAnimation.Attack AttackAnimation;
}

public class MonsterAttackResourceLibrary : TypedResourceLibrary<MonsterAttackResource>
{
	public MonsterAnimation.Attack GetAttackAnimation(string name)
	{
		foreach (MonsterAttackResource resource in Resources)
		{
			if (resource.Name == name)
				return resource.AttackAnimation;
		}
		
		Debug.LogError("No resource found! Check your name is correct, and your ResourceLibrary has an item with that name.");
		return MonsterAnimation.Attack.Attack01;
	}
}
