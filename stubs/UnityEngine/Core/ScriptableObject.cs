// Stand-in for UnityEngine.ScriptableObject and UnityEngine.TextAsset (engine not present): data assets made in code or loaded by Resources.
using System;
using System.Text;

namespace UnityEngine
{
    /// <summary>A data asset; CreateInstance and Resources.Load send it Awake and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>A new instance of the type, after Awake and OnEnable.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        /// <summary>A new instance of the type, after Awake and OnEnable.</summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            Wake(so);
            return so;
        }

        /// <summary>A new instance of the type named (global or full name), or null when no such type.</summary>
        public static ScriptableObject CreateInstance(string className)
        {
            Type type = Cloner.FindType(className);
            return type == null ? null : CreateInstance(type);
        }

        internal static void Wake(ScriptableObject so)
        {
            Engine.Send(so, "Awake", null);
            Engine.Send(so, "OnEnable", null);
        }
    }

    /// <summary>A text file asset.</summary>
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        /// <summary>A text asset holding the text (UTF-8).</summary>
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? string.Empty))
        {
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        /// <summary>The file's text (UTF-8, byte-order mark dropped).</summary>
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        /// <summary>The file's bytes.</summary>
        public byte[] bytes
        {
            get { return m_bytes; }
        }

        /// <summary>The text.</summary>
        public override string ToString()
        {
            return text;
        }
    }
}
