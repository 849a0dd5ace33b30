/*
 * Abstract lookup of single resources by name, plus its concrete NamedResource library.
 */
using UnityEngine;

[RequireComponent(typeof(EffectResourceLoader))]
public abstract class BaseResourceLibrary : MonoBehaviour
{
	public abstract NamedResource[] NamedResources { get; }
	
	public abstract ResourcesObject GetResource(string name);
}

public class ResourceLibrary : TypedResourceLibrary<NamedResource>
{
}
