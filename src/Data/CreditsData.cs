/*
 * Loads the credits list from a text resource, one CreditsEntry per row in row order, and first
 * clears any entries already held so a repeated load does not duplicate them.
 */
using UnityEngine;

namespace Data
{
    public class CreditsData : TypedDatabaseContainer<CreditsEntry>
    {
        public CreditsData() : base()
        {
            TextResource = "Data/Credits";
        }

        public override void Load()
        {
            Data.Clear();

            var cards = Resources.Load(TextResource) as TextAsset;
            TSVFileReader reader = new TSVFileReader(cards.text, true);
            for (int i = 0; i < reader.NumRows; ++i)
            {
                Data.Add(CreditsEntry.Create(reader));
            }
        }
    }
}
