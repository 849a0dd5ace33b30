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
        /// <summary>Parses JSON text into a tree.</summary>
        internal static object Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return ToTree(document.RootElement);
            }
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

        private static object ToTree(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = ToTree(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToTree(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
