// Stand-in for MelriLor.Core.Storage.Value, DictionaryValue and ListValue (the maker's storage library, not present): typed values of the game's save file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace MelriLor.Core.Storage
{
    /// <summary>
    /// One stored value: an int, long, float, bool, string or DateTime, converted back with explicit casts.
    /// </summary>
    public class Value
    {
        /// <summary>Creates a value holding the given data.</summary>
        protected Value(object data)
        {
            Data = data;
        }

        /// <summary>The held data, boxed with its own runtime type.</summary>
        public object Data { get; private set; }

        /// <summary>Wraps any supported object (a Value is returned as it is).</summary>
        internal static Value From(object data)
        {
            Value value = data as Value;
            if (value != null)
            {
                return value;
            }
            return new Value(data);
        }

        /// <summary>Wraps an int.</summary>
        public static implicit operator Value(int value)
        {
            return new Value(value);
        }

        /// <summary>Wraps a long.</summary>
        public static implicit operator Value(long value)
        {
            return new Value(value);
        }

        /// <summary>Wraps a float.</summary>
        public static implicit operator Value(float value)
        {
            return new Value(value);
        }

        /// <summary>Wraps a bool.</summary>
        public static implicit operator Value(bool value)
        {
            return new Value(value);
        }

        /// <summary>Wraps a string.</summary>
        public static implicit operator Value(string value)
        {
            return new Value(value);
        }

        /// <summary>Wraps a DateTime.</summary>
        public static implicit operator Value(DateTime value)
        {
            return new Value(value);
        }

        /// <summary>The data as int.</summary>
        public static explicit operator int(Value value)
        {
            return Convert.ToInt32(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as long.</summary>
        public static explicit operator long(Value value)
        {
            return Convert.ToInt64(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as float.</summary>
        public static explicit operator float(Value value)
        {
            return Convert.ToSingle(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as bool.</summary>
        public static explicit operator bool(Value value)
        {
            return Convert.ToBoolean(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as text (a DateTime in round-trip form).</summary>
        public static explicit operator string(Value value)
        {
            if (value.Data is DateTime)
            {
                return ((DateTime)value.Data).ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as a DateTime (text is parsed).</summary>
        public static explicit operator DateTime(Value value)
        {
            if (value.Data is string)
            {
                return DateTime.Parse((string)value.Data, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return Convert.ToDateTime(value.Data, CultureInfo.InvariantCulture);
        }

        /// <summary>The data as text.</summary>
        public override string ToString()
        {
            return (string)this;
        }
    }

    /// <summary>
    /// A stored dictionary of values, read by key.
    /// </summary>
    public class DictionaryValue : Value, IEnumerable<KeyValuePair<string, Value>>
    {
        private readonly Dictionary<string, Value> m_items;

        /// <summary>Holds the given entries (not copied).</summary>
        internal DictionaryValue(Dictionary<string, Value> items) : base(items)
        {
            m_items = items;
        }

        /// <summary>The value stored under key; throws KeyNotFoundException when absent.</summary>
        public Value this[string key]
        {
            get { return m_items[key]; }
        }

        /// <summary>Finds the value stored under key.</summary>
        public bool TryGetValue(string key, out Value value)
        {
            return m_items.TryGetValue(key, out value);
        }

        /// <summary>Finds the value stored under key, converted to T.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            Value stored;
            if (m_items.TryGetValue(key, out stored) && stored.Data != null)
            {
                value = (T)Convert.ChangeType(stored.Data, typeof(T), CultureInfo.InvariantCulture);
                return true;
            }
            value = default(T);
            return false;
        }

        /// <summary>Enumerates the entries.</summary>
        public IEnumerator<KeyValuePair<string, Value>> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A stored list of values.
    /// </summary>
    public class ListValue : Value, IEnumerable<Value>
    {
        private readonly List<Value> m_items;

        /// <summary>Holds the given items (not copied).</summary>
        internal ListValue(List<Value> items) : base(items)
        {
            m_items = items;
        }

        /// <summary>Number of items.</summary>
        public int Count
        {
            get { return m_items.Count; }
        }

        /// <summary>Enumerates the items.</summary>
        public IEnumerator<Value> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
