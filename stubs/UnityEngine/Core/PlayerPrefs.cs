// Stand-in for UnityEngine.PlayerPrefs (engine not present): a key/value map kept in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Small saved settings; read lazily from playerprefs.json, written by Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        /// <summary>Stores an int.</summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        /// <summary>Stores a float.</summary>
        public static void SetFloat(string key, float value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        /// <summary>Stores a string.</summary>
        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
        }

        /// <summary>The int stored at key, or defaultValue.</summary>
        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            int v;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out v) ? v : defaultValue;
        }

        /// <summary>The float stored at key, or defaultValue.</summary>
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        /// <summary>The string stored at key, or defaultValue.</summary>
        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        /// <summary>True when a value is stored at key.</summary>
        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>Removes the value at key.</summary>
        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        /// <summary>Removes every value.</summary>
        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>Writes the values to playerprefs.json.</summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Reset()
        {
            s_values = null;
        }
    }
}
