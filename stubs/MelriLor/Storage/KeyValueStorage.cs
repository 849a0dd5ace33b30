// Stand-in for MelriLor.Core.Storage.KeyValueStorage (the maker's storage library, not present): the game's save file, kept in memory and written as JSON under Application.persistentDataPath on Flush.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// Key/value store of typed values. Opened (read from its file) on first use; written back only by Flush.
    /// </summary>
    public static class KeyValueStorage
    {
        private static Dictionary<string, Value> s_values;

        private static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "KeyValueStorage.json"); }
        }

        private static Dictionary<string, Value> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = Load();
                }
                return s_values;
            }
        }

        /// <summary>The value stored under key, or defaultValue when there is none.</summary>
        public static Value GetValue(string key, Value defaultValue)
        {
            Value value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>Stores a value under key.</summary>
        public static void SetValue(string key, Value value)
        {
            Values[key] = value;
        }

        /// <summary>Stores a copy of the dictionary under key.</summary>
        public static void SetDictionary<T>(string key, Dictionary<string, T> dictionary)
        {
            Dictionary<string, Value> items = new Dictionary<string, Value>(dictionary.Count);
            foreach (KeyValuePair<string, T> pair in dictionary)
            {
                items[pair.Key] = Value.From(pair.Value);
            }
            Values[key] = new DictionaryValue(items);
        }

        /// <summary>Stores a copy of the list under key.</summary>
        public static void SetList<T>(string key, List<T> list)
        {
            List<Value> items = new List<Value>(list.Count);
            foreach (T item in list)
            {
                items.Add(Value.From(item));
            }
            Values[key] = new ListValue(items);
        }

        /// <summary>Finds the value stored under key if it is a T (DictionaryValue or ListValue).</summary>
        public static bool TryGetKeyValue<T>(string key, out T value) where T : Value
        {
            Value stored;
            if (Values.TryGetValue(key, out stored) && stored is T)
            {
                value = (T)stored;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>Removes every stored value (the file changes on the next Flush).</summary>
        public static void Clear()
        {
            Values.Clear();
        }

        /// <summary>Writes every stored value to the file.</summary>
        public static void Flush()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                WriteEntries(writer, Values);
            }
        }

        /// <summary>Drops what is in memory so the next use reads the file again, from the current persistentDataPath (stand-in only).</summary>
        public static void Reload()
        {
            s_values = null;
        }

        private static Dictionary<string, Value> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new Dictionary<string, Value>();
            }
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(FilePath)))
            {
                return ReadEntries(document.RootElement);
            }
        }

        // The file and a stored dictionary are both a JSON object of key: value.
        private static void WriteEntries(Utf8JsonWriter writer, IEnumerable<KeyValuePair<string, Value>> entries)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, Value> pair in entries)
            {
                writer.WritePropertyName(pair.Key);
                Write(writer, pair.Value);
            }
            writer.WriteEndObject();
        }

        private static Dictionary<string, Value> ReadEntries(JsonElement element)
        {
            Dictionary<string, Value> entries = new Dictionary<string, Value>();
            foreach (JsonProperty property in element.EnumerateObject())
            {
                entries[property.Name] = Read(property.Value);
            }
            return entries;
        }

        // Each value is an object of one property naming its type, e.g. {"int": 5}.
        private static void Write(Utf8JsonWriter writer, Value value)
        {
            writer.WriteStartObject();
            DictionaryValue dictionary = value as DictionaryValue;
            ListValue list = value as ListValue;
            object data = value == null ? null : value.Data;
            if (dictionary != null)
            {
                writer.WritePropertyName("dict");
                WriteEntries(writer, dictionary);
            }
            else if (list != null)
            {
                writer.WriteStartArray("list");
                foreach (Value item in list)
                {
                    Write(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (data is int)
            {
                writer.WriteNumber("int", (int)data);
            }
            else if (data is long)
            {
                writer.WriteNumber("long", (long)data);
            }
            else if (data is float)
            {
                writer.WriteNumber("float", (float)data);
            }
            else if (data is bool)
            {
                writer.WriteBoolean("bool", (bool)data);
            }
            else if (data is DateTime)
            {
                writer.WriteString("date", ((DateTime)data).ToString("o", CultureInfo.InvariantCulture));
            }
            else if (data == null)
            {
                writer.WriteNull("null");
            }
            else
            {
                writer.WriteString("string", Convert.ToString(data, CultureInfo.InvariantCulture));
            }
            writer.WriteEndObject();
        }

        private static Value Read(JsonElement element)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                JsonElement data = property.Value;
                switch (property.Name)
                {
                    case "dict":
                        return new DictionaryValue(ReadEntries(data));
                    case "list":
                        List<Value> list = new List<Value>();
                        foreach (JsonElement item in data.EnumerateArray())
                        {
                            list.Add(Read(item));
                        }
                        return new ListValue(list);
                    case "int":
                        return data.GetInt32();
                    case "long":
                        return data.GetInt64();
                    case "float":
                        return data.GetSingle();
                    case "bool":
                        return data.GetBoolean();
                    case "date":
                        return DateTime.Parse(data.GetString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    case "string":
                        return data.GetString();
                }
            }
            return Value.From(null);
        }
    }
}
