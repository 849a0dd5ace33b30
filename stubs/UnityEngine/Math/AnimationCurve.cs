// Stand-in for UnityEngine.AnimationCurve and Keyframe (engine not present): a curve of keys evaluated by Hermite interpolation, clamped at both ends.
using System;

namespace UnityEngine
{
    /// <summary>A key of a curve (serialized as m_Time, m_Value, m_InTangent, m_OutTangent).</summary>
    [Serializable]
    public struct Keyframe
    {
        [SerializeField]
        private float m_Time;

        [SerializeField]
        private float m_Value;

        [SerializeField]
        private float m_InTangent;

        [SerializeField]
        private float m_OutTangent;

        /// <summary>A key with flat tangents.</summary>
        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        /// <summary>A key with the given tangents.</summary>
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        /// <summary>Where the key is.</summary>
        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        /// <summary>The curve's value at the key.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        /// <summary>Slope arriving at the key.</summary>
        public float inTangent
        {
            get { return m_InTangent; }
            set { m_InTangent = value; }
        }

        /// <summary>Slope leaving the key.</summary>
        public float outTangent
        {
            get { return m_OutTangent; }
            set { m_OutTangent = value; }
        }
    }

    /// <summary>A curve through keys (serialized as m_Curve, the keys in time order).</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private Keyframe[] m_Curve;

        /// <summary>A curve through the keys.</summary>
        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>A copy of the keys (setting sorts them by time).</summary>
        public Keyframe[] keys
        {
            get { return m_Curve == null ? new Keyframe[0] : (Keyframe[])m_Curve.Clone(); }
            set
            {
                m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>Number of keys.</summary>
        public int length
        {
            get { return m_Curve == null ? 0 : m_Curve.Length; }
        }

        /// <summary>The curve's value at time (the end keys' values outside them; 0 with no keys).</summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = m_Curve;
            if (k == null || k.Length == 0)
            {
                return 0f;
            }
            if (time <= k[0].time)
            {
                return k[0].value;
            }
            if (time >= k[k.Length - 1].time)
            {
                return k[k.Length - 1].value;
            }
            int i = 1;
            while (k[i].time < time)
            {
                i++;
            }
            Keyframe a = k[i - 1];
            Keyframe b = k[i];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float dt = b.time - a.time;
            float s = (time - a.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value
                + (s3 - 2f * s2 + s) * dt * a.outTangent
                + (-2f * s3 + 3f * s2) * b.value
                + (s3 - s2) * dt * b.inTangent;
        }
    }
}
