/*
 * Serializable name paired with a ResourcesObject array, which collection libraries look up by
 * name.
 */
using System;

[Serializable]
public class NamedResourceCollection
{
	public string Name;
	public ResourcesObject[] Resources;
}
