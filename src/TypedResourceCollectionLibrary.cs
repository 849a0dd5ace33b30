/*
 * Generic base that stores typed NamedResourceCollection entries and serves them through the
 * untyped library API, returning the first entry whose name matches.
 */
using UnityEngine;

public abstract class TypedResourceCollectionLibrary<T> : BaseResourceCollectionLibrary where T : NamedResourceCollection
{
	public T[] NamedResources;

	public override NamedResourceCollection[] Resources
	{
		get
		{
			// Array covariance lets the T[] be returned as the base array type.
			return NamedResources;
		}
	}
	
	public override System.Type ResourceType
	{
		get
		{
			return typeof(T);
		}		
	}
	
	public override ResourcesObject[] GetResources(string name)
	{
		foreach (NamedResourceCollection namedResource in NamedResources)
		{
			if (namedResource.Name == name)
			{
				return namedResource.Resources;
			}
		}
		
		Debug.LogError("No resource found! Check your name is correct, and your ResourceCollectionLibrary has an item with that name.");
		return null;
	}
    public override ResourcesObject[] GetResources(int index)
    {
        // An index outside NamedResources throws IndexOutOfRangeException.
        return NamedResources[index].Resources;
    }
}
