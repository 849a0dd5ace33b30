/*
 * Attribute recording a fixed element count in Size, applied to NamedResourcePair and
 * NamedResourceTriplet.
 */
using System;

public class FixedResourceArraySizeAttribute : Attribute
{
    public FixedResourceArraySizeAttribute(int size)
    {
        Size = size;
    }

    public int Size { get; private set; }
}
