/*
 * Loads a square table of attack multipliers, one for each attacker and defender element pair,
 * from a tab-separated resource with no title row. The first row and first column carry element
 * names that must follow the enum's value order; mismatches are logged. Each later row fills one
 * attacker's entries, and the indexer reads the table by casting both elements to int.
 */
using System;
using System.Linq;

namespace Data
{
    public class ElementalData : DatabaseContainer
    {
        public ElementalData()
        {
            TextResource = "Data/ElementalData";

            // Multipliers is sized from the enum count and indexed by (int) value, so element
            // values are assumed to run from 0 to count-1. Cells that are never read stay 0.
            Elements = Enum.GetValues(typeof(Element)).Cast<Element>().ToArray();
            Multipliers = new float[Elements.Length, Elements.Length];
        }

        public override void Load()
        {
            UnityEngine.TextAsset ttf = UnityEngine.Resources.Load(TextResource) as UnityEngine.TextAsset;

            Data.TSVFileReader reader = new Data.TSVFileReader(ttf.text, false);

            reader.GetString(); //Consume first coultmn header
            //consume all the rest of the column headers, but check their enum order
            foreach (Element e in Elements)
            {
                string colHeader = reader.GetString().Trim();
                if (colHeader.ToLower() != (e.ToString().ToLower()))
                {
                    UnityEngine.Debug.LogError("Order of the elemental data columns does not match the order of the Element enum: " + colHeader + " vs " + e.ToString());
                }
            }

            //for every other row 
            //row 1 index = 0
            for (int i = 1; i < reader.NumRows; ++i)
            {
                // Data row i belongs to attacker (Element)(i-1), since row 0 holds the headers.
                // The cell in column j+1 of that row becomes this[attacker, Elements[j]].
                Element attacker = (Element)(i - 1);

                //check enum order if first item
                Element first = reader.GetEnum<Element>();
                if (first != attacker)
                {
                    UnityEngine.Debug.LogError("Order of the elemental data rows does not match the order of the Element enum");
                    continue;
                }

                //for all other entries
                foreach (Element defender in Elements)
                {
                    this[attacker, defender] = reader.GetFloat();
                }
            }
        }

        //A multiplier to the effectiveness of attacker vs defender
        public float this[Element attacker, Element defender]
        {
            get
            {
                return Multipliers[(int)attacker, (int)defender];
            }
            private set
            {
                Multipliers[(int)attacker, (int)defender] = value;
            }
        }

        private float[,] Multipliers { get; set; }
        private Element[] Elements { get; set; }
    }
}
