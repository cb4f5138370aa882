// Stand-in for UnityEngine.AnimationCurve, Keyframe, WrapMode (Unity engine): Hermite curve evaluation between keys.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public struct Keyframe
    {
        float m_Time, m_Value, m_InTangent, m_OutTangent, m_InWeight, m_OutWeight;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        /// <summary>
        /// Keys built without weights get one third for each weight here, while Unity's
        /// constructors set weights to zero; Evaluate in this stub never reads the weights, and the
        /// stub has no weighted mode.
        /// </summary>
        public Keyframe(float time, float value, float inTangent, float outTangent) : this(time, value, inTangent, outTangent, 1f / 3f, 1f / 3f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
            m_InWeight = inWeight; m_OutWeight = outWeight;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
        public float inWeight { get { return m_InWeight; } set { m_InWeight = value; } }
        public float outWeight { get { return m_OutWeight; } set { m_OutWeight = value; } }
    }

    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); Sort(); }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        void Sort() { m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }

        public int AddKey(Keyframe key)
        {
            foreach (Keyframe k in m_Keys) if (k.time == key.time) return -1;
            m_Keys.Add(key);
            Sort();
            return m_Keys.IndexOf(key);
        }
        public int AddKey(float time, float value)
        {
            int i = AddKey(new Keyframe(time, value));
            if (i >= 0) SmoothTangents(i, 0f);
            return i;
        }
        /// <summary>
        /// If another key already sits at key.time, AddKey returns -1 here and the removed key is
        /// lost. Unity instead keeps the key, placed at the time of the key it replaces.
        /// </summary>
        public int MoveKey(int index, Keyframe key)
        {
            m_Keys.RemoveAt(index);
            int i = AddKey(key);
            return i;
        }
        public void RemoveKey(int index) { m_Keys.RemoveAt(index); }

        /// <summary>
        /// The weight argument is ignored in this stub, while Unity applies it as the smoothing
        /// weight.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Count) return;
            Keyframe k = m_Keys[index];
            float slope = 0f;
            if (index > 0 && index < m_Keys.Count - 1)
            {
                Keyframe p = m_Keys[index - 1], n = m_Keys[index + 1];
                float dt1 = k.time - p.time, dt2 = n.time - k.time;
                float s1 = dt1 > 0f ? (k.value - p.value) / dt1 : 0f, s2 = dt2 > 0f ? (n.value - k.value) / dt2 : 0f;
                slope = (s1 + s2) * 0.5f;
            }
            k.inTangent = k.outTangent = slope;
            m_Keys[index] = k;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, len = end - start;
            if (time < start) time = Wrap(time, start, len, preWrapMode);
            else if (time > end) time = Wrap(time, start, len, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 1;
            while (m_Keys[i].time < time) i++;
            return Hermite(m_Keys[i - 1], m_Keys[i], time);
        }

        static float Wrap(float time, float start, float len, WrapMode mode)
        {
            if (len <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, len);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, len);
            return time;
        }

        static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (t3 - t2) * m1 + (-2f * t3 + 3f * t2) * k1.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null) || other.m_Keys.Count != m_Keys.Count || other.preWrapMode != preWrapMode || other.postWrapMode != postWrapMode) return false;
            for (int i = 0; i < m_Keys.Count; i++) if (!m_Keys[i].Equals(other.m_Keys[i])) return false;
            return true;
        }
        public override bool Equals(object o) => Equals(o as AnimationCurve);
        public override int GetHashCode() => m_Keys.Count;
    }
}
