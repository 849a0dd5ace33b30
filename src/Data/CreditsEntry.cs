/*
 * One line of the credits, holding its text and its entry type, built from a data row by Create.
 */
using System;
using UnityEngine;

namespace Data
{
    public class CreditsEntry
    {
        public enum EntryType
        {
            Title,
            Text,
            Space,
            Copyright,
            Version,
        }

        public CreditsEntry()
        { }

        public string Text
        {
            get;
            private set;
        }

        public EntryType Type
        {
            get;
            private set;
        }

        public static CreditsEntry Create(TSVFileReader data)
        {
            CreditsEntry result = new CreditsEntry();

            // The leading ID column is read only to move the reader past it, so Text and Type line
            // up with their columns.
            var id = data.GetInt();

            result.Text = data.GetString();
            result.Type = data.GetEnum<EntryType>();

            return result;
        }
    }
}
