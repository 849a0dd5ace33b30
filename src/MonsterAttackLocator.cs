/*
 * Exposes the monster model's effect attach points. When PoisonLocator is not assigned in the
 * Inspector, Awake finds it by the child path in PoisonLocatorPath and leaves it null if nothing
 * is found.
 */
using UnityEngine;

public class MonsterAttackLocator : MonoBehaviour
{
	public DeferredInstantiation DrainLocator									{ get { return Locator; } }
	
	public DeferredInstantiation Locator;
	
	public Transform PoisonLocator;
	public string PoisonLocatorPath;

	void Awake()
	{
		if (PoisonLocator == null)
		{
			GameObject obj = transform.GetChildByPath(PoisonLocatorPath);
			if (obj != null)
			{
				PoisonLocator = obj.transform;
			}
		}
	}
}
