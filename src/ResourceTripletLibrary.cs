/*
 * Collection library whose entries are tagged with a fixed resource array size of 3.
 */
using UnityEngine;
using System;

[Serializable]
[FixedResourceArraySize(3)]
public class NamedResourceTriplet : NamedResourceCollection
{
}

public class ResourceTripletLibrary : TypedResourceCollectionLibrary<NamedResourceTriplet>
{
}
