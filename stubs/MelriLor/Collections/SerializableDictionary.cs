// Stand-in for MelriLor.Core.Collections.SerializableDictionary (the maker's collections library, not present): a serialisable Dictionary.
using System;
using System.Collections.Generic;

namespace MelriLor.Core.Collections
{
    /// <summary>
    /// A Dictionary that Unity can serialise.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
