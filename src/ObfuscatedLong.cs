using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// A long kept masked in memory, so memory scanners do not find the plain value; it converts to
/// and from long implicitly and reads from JSON as a plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(ObfuscatedLong.JsonNumberConverter))]
public struct ObfuscatedLong
{
    private static readonly Random s_keys = new Random();

    /// <summary>
    /// The type of the held value (long), restored after the engine deserializes the holder.
    /// </summary>
    public Type m_type;

    private long m_key;
    private long m_masked;

    /// <summary>
    /// Holds the value under a fresh mask.
    /// </summary>
    public ObfuscatedLong(long value)
    {
        m_type = typeof(long);
        lock (s_keys)
        {
            m_key = s_keys.NextInt64(long.MinValue, long.MaxValue);
        }
        m_masked = value ^ m_key;
    }

    /// <summary>
    /// The held value.
    /// </summary>
    public long Value
    {
        get { return m_masked ^ m_key; }
    }

    /// <summary>Holds a long.</summary>
    public static implicit operator ObfuscatedLong(long value)
    {
        return new ObfuscatedLong(value);
    }

    /// <summary>Gives back the held long.</summary>
    public static implicit operator long(ObfuscatedLong obfuscated)
    {
        return obfuscated.Value;
    }

    /// <summary>The value as text.</summary>
    public override string ToString()
    {
        return Value.ToString();
    }

    /// <summary>
    /// Reads and writes the holder as the plain JSON number of settings files.
    /// </summary>
    public class JsonNumberConverter : JsonConverter<ObfuscatedLong>
    {
        /// <summary>Reads a number.</summary>
        public override ObfuscatedLong Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.GetInt64();
        }

        /// <summary>Writes the held value.</summary>
        public override void Write(Utf8JsonWriter writer, ObfuscatedLong value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}
