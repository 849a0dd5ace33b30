/*
 * Collection library over plain NamedResourceCollection entries; it can return one random resource
 * from the first entry with a given name, or log an error and return null.
 */
using UnityEngine;

public class ResourceArrayLibrary : TypedResourceCollectionLibrary<NamedResourceCollection>
{
	public ResourcesObject GetRandomResource(string name)
	{
		foreach (NamedResourceCollection namedResource in NamedResources)
		{
			if (namedResource.Name == name)
			{
				int index = Random.Range(0, namedResource.Resources.Length);
				return namedResource.Resources[index];
			}
		}
		
		Debug.LogError("No resource found! Check your name is correct, and your ResourceCollectionLibrary has an item with that name.");
		return null;
	}
}
