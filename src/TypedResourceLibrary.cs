/*
 * Generic base storing typed NamedResource entries; GetResource returns the resource of the first
 * entry whose name matches, or logs an error and returns null.
 */
using UnityEngine;

public abstract class TypedResourceLibrary<T> : BaseResourceLibrary where T : NamedResource
{
	public T[] Resources;
    
    public override NamedResource[] NamedResources
    {
        get { return Resources; }
    }

	public override ResourcesObject GetResource(string name)
    {
		foreach (T namedResource in Resources)
		{
			if (namedResource.Name == name)
			{
				return namedResource.Resource;
			}
		}
		
		Debug.LogError("No resource found! Check your name is correct, and your ResourceLibrary has an item with that name.");
		return null;
	}
}
