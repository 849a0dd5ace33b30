/*
 * Abstract component contract for named arrays of ResourcesObject, fetched by name or index;
 * RequireComponent makes Unity add an EffectResourceLoader alongside it.
 */
using UnityEngine;

[RequireComponent(typeof(EffectResourceLoader))]
public abstract class BaseResourceCollectionLibrary : MonoBehaviour
{
	public abstract NamedResourceCollection[] Resources { get; }
	public abstract System.Type ResourceType { get; }
	
	public abstract ResourcesObject[] GetResources(string name);
    public abstract ResourcesObject[] GetResources(int index);
}
