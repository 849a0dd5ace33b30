// Stand-in helper of the MelriLor.PCubed client and server (SDK not present): JSON text to and from data trees (Dictionary<string, object>, List<object>, long, double, string, bool) with System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace MelriLor.PCubed
{
    /// <summary>
    /// JSON text to and from data trees, as the wire would carry them.
    /// </summary>
    internal static class TreeJson
    {
        /// <summary>Parses JSON text into a tree (MiniJSON's tree types).</summary>
        internal static object Parse(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }

        /// <summary>Writes a tree (or any serialisable value) as JSON text.</summary>
        internal static string Write(object tree)
        {
            return tree == null ? "null" : JsonSerializer.Serialize(tree, tree.GetType());
        }

        /// <summary>A deep copy with wire types (integers as long, arrays as List&lt;object&gt;).</summary>
        internal static object Copy(object tree)
        {
            return Parse(Write(tree));
        }
    }
}
