namespace Data
{
    /// <summary>
    /// One translated string of the string table, with its category.
    /// </summary>
    public class StringTableEntry
    {
        /// <summary>Category column of the string table.</summary>
        public string Category;

        /// <summary>Translated text.</summary>
        public string Value;
    }
}
