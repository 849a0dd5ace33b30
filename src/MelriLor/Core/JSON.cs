namespace MelriLor.Core
{
    /// <summary>
    /// JSON text to and from trees of Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double,
    /// string, bool and null.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Writes an object tree as JSON text.
        /// </summary>
        public static string Serialise(object obj)
        {
            return MiniJSON.Json.Serialize(obj);
        }

        /// <summary>
        /// Parses JSON text; null when the text is not valid JSON.
        /// </summary>
        public static object Deserialise(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }
    }
}
