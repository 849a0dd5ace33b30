/*
 * Serializable pair of a name and a ResourcesObject, which TypedResourceLibrary.GetResource
 * matches by name.
 */
using System;

[Serializable]
public class NamedResource
{
	public string Name;
	public ResourcesObject Resource;
}
