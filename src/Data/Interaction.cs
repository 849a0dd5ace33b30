/*
 * Holds an interaction record whose only value, InteractionID, is read by Create from the next
 * integer cell; an unparsable cell gives 0.
 */
using UnityEngine;

namespace Data
{
    public class Interaction
    {
        public Interaction() { }

        public int InteractionID { get; private set; }

        public static Interaction Create(TSVFileReader reader)
        {
            Interaction interaction = new Interaction();

            interaction.InteractionID = reader.GetInt();

            return interaction;
        }
    }
}
