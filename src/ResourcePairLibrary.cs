/*
 * Collection library whose entries are tagged with a fixed resource array size of 2.
 */
using UnityEngine;
using System;

[Serializable]
[FixedResourceArraySize(2)]
public class NamedResourcePair : NamedResourceCollection
{
}

public class ResourcePairLibrary : TypedResourceCollectionLibrary<NamedResourcePair> 
{
}
