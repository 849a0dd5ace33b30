using System;
using System.Text.Json;
using System.Text.Json.Serialization;

/// <summary>
/// A float kept masked in memory, so memory scanners do not find the plain value; it converts to
/// and from float implicitly and reads from JSON as a plain number.
/// </summary>
[Serializable]
[JsonConverter(typeof(ObfuscatedFloat.JsonNumberConverter))]
public struct ObfuscatedFloat
{
    private static readonly Random s_keys = new Random();

    /// <summary>
    /// The type of the held value (float), restored after the engine deserializes the holder.
    /// </summary>
    public Type m_type;

    private int m_key;
    private int m_masked;

    /// <summary>
    /// Holds the value under a fresh mask.
    /// </summary>
    public ObfuscatedFloat(float value)
    {
        m_type = typeof(float);
        lock (s_keys)
        {
            m_key = s_keys.Next(int.MinValue, int.MaxValue);
        }
        m_masked = BitConverter.SingleToInt32Bits(value) ^ m_key;
    }

    /// <summary>
    /// The held value.
    /// </summary>
    public float Value
    {
        get { return BitConverter.Int32BitsToSingle(m_masked ^ m_key); }
    }

    /// <summary>Holds a float.</summary>
    public static implicit operator ObfuscatedFloat(float value)
    {
        return new ObfuscatedFloat(value);
    }

    /// <summary>Gives back the held float.</summary>
    public static implicit operator float(ObfuscatedFloat obfuscated)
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
    public class JsonNumberConverter : JsonConverter<ObfuscatedFloat>
    {
        /// <summary>Reads a number.</summary>
        public override ObfuscatedFloat Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return reader.GetSingle();
        }

        /// <summary>Writes the held value.</summary>
        public override void Write(Utf8JsonWriter writer, ObfuscatedFloat value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}
