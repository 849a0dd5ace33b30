using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// An int kept masked in memory, so memory scanners do not find the plain value; it converts to
/// and from int implicitly and reads from JSON as a plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(ObfuscatedInt.JsonNumberConverter))]
public struct ObfuscatedInt
{
    private static readonly Random s_keys = new Random();

    /// <summary>
    /// The type of the held value (int), restored after the engine deserializes the holder.
    /// </summary>
    public Type m_type;

    private int m_key;
    private int m_masked;

    /// <summary>
    /// Holds the value under a fresh mask.
    /// </summary>
    public ObfuscatedInt(int value)
    {
        m_type = typeof(int);
        lock (s_keys)
        {
            m_key = s_keys.Next(int.MinValue, int.MaxValue);
        }
        m_masked = value ^ m_key;
    }

    /// <summary>
    /// The held value.
    /// </summary>
    public int Value
    {
        get { return m_masked ^ m_key; }
    }

    /// <summary>Holds an int.</summary>
    public static implicit operator ObfuscatedInt(int value)
    {
        return new ObfuscatedInt(value);
    }

    /// <summary>Gives back the held int.</summary>
    public static implicit operator int(ObfuscatedInt obfuscated)
    {
        return obfuscated.Value;
    }

    /// <summary>The value as text.</summary>
    public override string ToString()
    {
        return Value.ToString();
    }

    /// <summary>The value as text in the given numeric format, e.g. "N0".</summary>
    public string ToString(string format)
    {
        return Value.ToString(format);
    }

    /// <summary>
    /// Reads and writes the holder as the plain JSON number of settings files.
    /// </summary>
    public class JsonNumberConverter : JsonConverter<ObfuscatedInt>
    {
        /// <summary>Reads a number.</summary>
        public override ObfuscatedInt Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.GetInt32();
        }

        /// <summary>Writes the held value.</summary>
        public override void Write(Utf8JsonWriter writer, ObfuscatedInt value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}
