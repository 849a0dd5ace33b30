using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// A bool kept masked in memory, so memory scanners do not find the plain value; it converts to
/// and from bool implicitly and reads from JSON as a plain true or false.
/// </summary>
[Serializable]
[JsonConverter(typeof(ObfuscatedBool.JsonBooleanConverter))]
public struct ObfuscatedBool
{
    private static readonly Random s_keys = new Random();

    /// <summary>
    /// The type of the held value (bool), restored after the engine deserializes the holder.
    /// </summary>
    public Type m_type;

    private int m_key;
    private int m_masked;

    /// <summary>
    /// Holds the value under a fresh mask.
    /// </summary>
    public ObfuscatedBool(bool value)
    {
        m_type = typeof(bool);
        lock (s_keys)
        {
            m_key = s_keys.Next(int.MinValue, int.MaxValue);
        }
        m_masked = (value ? 1 : 0) ^ m_key;
    }

    /// <summary>
    /// The held value.
    /// </summary>
    public bool Value
    {
        get { return (m_masked ^ m_key) != 0; }
    }

    /// <summary>Holds a bool.</summary>
    public static implicit operator ObfuscatedBool(bool value)
    {
        return new ObfuscatedBool(value);
    }

    /// <summary>Gives back the held bool.</summary>
    public static implicit operator bool(ObfuscatedBool obfuscated)
    {
        return obfuscated.Value;
    }

    /// <summary>The value as text.</summary>
    public override string ToString()
    {
        return Value.ToString();
    }

    /// <summary>
    /// Reads and writes the holder as the plain JSON true or false of settings files.
    /// </summary>
    public class JsonBooleanConverter : JsonConverter<ObfuscatedBool>
    {
        /// <summary>Reads true or false.</summary>
        public override ObfuscatedBool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.GetBoolean();
        }

        /// <summary>Writes the held value.</summary>
        public override void Write(Utf8JsonWriter writer, ObfuscatedBool value, JsonSerializerOptions options)
        {
            writer.WriteBooleanValue(value.Value);
        }
    }
}
