/*
 * Loads a localised string table from a tab-separated resource into a dictionary of entries keyed
 * by ID, and translates IDs through it. Load picks the file through GetStringTableFileName and
 * skips the work when that file is already loaded. After a real reload it raises
 * OnLanguageChanged. Translate normalises the ID before lookup, and TranslateWithParameter passes
 * its result to string.Format.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Data
{
    public class StringTableData : DatabaseContainer
    {
        public event Action OnLanguageChanged;

        public StringTableData()
        {
            CurrentLanguage = SystemLanguage.Unknown;
        }

        public SystemLanguage CurrentLanguage { get; private set; }

        public override void Load()
        {
            string filename = GetStringTableFileName(Application.systemLanguage);
            // Returning here also skips the event, so listeners hear only about actual reloads.
            if (filename == TextResource && m_localiseDict.Count > 0)
            {
                return;
            }
            TextResource = filename;

            m_localiseDict.Clear();

            TextAsset ttf = UnityEngine.Resources.Load(TextResource) as TextAsset;

            TSVFileReader reader = new TSVFileReader(ttf.text, true);

            for (int i = 0; i < reader.NumRows; ++i)
            {
                string id = reader.GetString();
                string value = reader.GetString();
                string category = reader.GetString();

                // A duplicate ID throws, leaving the dictionary with the rows read before it and
                // the event unraised.
                if (m_localiseDict.ContainsKey(id))
                {
                    throw new ArgumentException("Key exists twice in string table! " + id);
                }

                var entry = new StringTableEntry();

                // Turns the two-character sequence backslash-n from the file into a real newline.
                entry.Value = value.Replace("\\n", "\n");
                entry.Category = category;

                m_localiseDict[id] = entry;
            }

            if (OnLanguageChanged != null)
                OnLanguageChanged();
        }

        public string[] GetKeys(string category)
        {
            var list = new List<string>();
            foreach (var kvp in m_localiseDict)
            {
                if (kvp.Value.Category == category)
                {
                    list.Add(kvp.Key);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns one category per entry, so a category used by three entries appears three times.
        /// </summary>
        public string[] GetCategories()
        {
            var list = new List<string>();
            foreach (var kvp in m_localiseDict)
            {
                list.Add(kvp.Value.Category);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Ignores its argument. It always sets CurrentLanguage to English and returns the English
        /// table path, and Load relies on that side effect.
        /// </summary>
        public string GetStringTableFileName(SystemLanguage language)
        {
            CurrentLanguage = SystemLanguage.English;
            return "Data/strings_english";
        }

        public string Translate(string id)
        {
            // Lookups use the upper-cased, trimmed ID, so only table keys stored in that form can
            // match. A blank ID or a miss returns the caller's id as given.
            string key = id.ToUpper().Trim();
            if( key.Length == 0 )
            {
                return id;
            }

            if (!m_localiseDict.ContainsKey(key))
            {
                // Return the key if the translation doesn't exist
                return id;
            }

            string value = m_localiseDict[key].Value;

            // A value beginning with '= loses its leading apostrophe, so '=5 is returned as =5.
            if( value.StartsWith( "'=" ) )
            {
                value = value.Substring(1);
            }

            return value;
        }

        public string TranslateWithParameter(string id, params object[] parameters)
        {
            string format = Translate(id);
            // A formatting error is caught and logged, and the unformatted translation is
            // returned.
            try
            {
                format = string.Format(format, parameters);
            }
            catch
            {
                UnityEngine.Debug.LogWarning("Exception while formatting string id: " + id + ", format string: " + format + ", parameter: " + parameters);
            }

            return format;
        }

        private Dictionary<string, StringTableEntry> m_localiseDict = new Dictionary<string, StringTableEntry>();
    }
}
