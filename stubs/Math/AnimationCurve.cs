// Stand-in for UnityEngine.AnimationCurve (Unity engine): keyframes joined by cubic Hermite segments.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] Keyframe[] m_Keys;
        [SerializeField] WrapMode m_PreWrapMode = WrapMode.ClampForever;
        [SerializeField] WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set { SetKeys(value); }
        }

        public int length { get { return m_Keys.Length; } }

        public Keyframe this[int index] { get { return m_Keys[index]; } }

        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        void SetKeys(Keyframe[] keys)
        {
            Keyframe[] copy = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            // Stable sort by time: the engine keeps its keys ordered.
            int[] order = new int[copy.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            System.Array.Sort(order, (p, q) =>
            {
                int c = copy[p].time.CompareTo(copy[q].time);
                return c != 0 ? c : p.CompareTo(q);
            });
            m_Keys = new Keyframe[copy.Length];
            for (int i = 0; i < order.Length; i++)
            {
                m_Keys[i] = copy[order[i]];
            }
        }

        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index > 0 && index < m_Keys.Length - 1)
            {
                // Smooth automatic tangent: the slope between the neighbours.
                Keyframe prev = m_Keys[index - 1];
                Keyframe next = m_Keys[index + 1];
                float slope = (next.value - prev.value) / (next.time - prev.time);
                m_Keys[index].inTangent = slope;
                m_Keys[index].outTangent = slope;
            }
            return index;
        }

        public int AddKey(Keyframe key)
        {
            for (int i = 0; i < m_Keys.Length; i++)
            {
                if (m_Keys[i].time == key.time)
                {
                    return -1;
                }
            }
            int at = 0;
            while (at < m_Keys.Length && m_Keys[at].time < key.time)
            {
                at++;
            }
            Keyframe[] next = new Keyframe[m_Keys.Length + 1];
            System.Array.Copy(m_Keys, 0, next, 0, at);
            next[at] = key;
            System.Array.Copy(m_Keys, at, next, at + 1, m_Keys.Length - at);
            m_Keys = next;
            return at;
        }

        public int MoveKey(int index, Keyframe key)
        {
            if (index < 0 || index >= m_Keys.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            RemoveKey(index);
            int at = AddKey(key);
            return at;
        }

        public void RemoveKey(int index)
        {
            if (index < 0 || index >= m_Keys.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            Keyframe[] next = new Keyframe[m_Keys.Length - 1];
            System.Array.Copy(m_Keys, 0, next, 0, index);
            System.Array.Copy(m_Keys, index + 1, next, index, m_Keys.Length - index - 1);
            m_Keys = next;
        }

        public void SmoothTangents(int index, float weight)
        {
            if (index <= 0 || index >= m_Keys.Length - 1)
            {
                m_Keys[index].inTangent = 0f;
                m_Keys[index].outTangent = 0f;
                return;
            }
            Keyframe prev = m_Keys[index - 1];
            Keyframe next = m_Keys[index + 1];
            float slope = (next.value - prev.value) / (next.time - prev.time);
            m_Keys[index].inTangent = slope;
            m_Keys[index].outTangent = slope;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1)
            {
                return m_Keys[0].value;
            }
            float start = m_Keys[0].time;
            float end = m_Keys[count - 1].time;
            if (time < start)
            {
                time = Wrap(time, start, end, m_PreWrapMode);
            }
            else if (time > end)
            {
                time = Wrap(time, start, end, m_PostWrapMode);
            }
            if (time <= start)
            {
                return m_Keys[0].value;
            }
            if (time >= end)
            {
                return m_Keys[count - 1].value;
            }
            int i = 0;
            while (i < count - 2 && time >= m_Keys[i + 1].time)
            {
                i++;
            }
            return EvaluateSegment(m_Keys[i], m_Keys[i + 1], time);
        }

        static float Wrap(float time, float start, float end, WrapMode mode)
        {
            float span = end - start;
            if (span <= 0f)
            {
                return start;
            }
            if (mode == WrapMode.Loop)
            {
                return start + Mathf.Repeat(time - start, span);
            }
            if (mode == WrapMode.PingPong)
            {
                return start + Mathf.PingPong(time - start, span);
            }
            return Mathf.Clamp(time, start, end);
        }

        static float EvaluateSegment(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // A stepped (constant) tangent holds the earlier key's value.
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public override bool Equals(object o)
        {
            return Equals(o as AnimationCurve);
        }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            if (m_Keys.Length != other.m_Keys.Length || m_PreWrapMode != other.m_PreWrapMode || m_PostWrapMode != other.m_PostWrapMode)
            {
                return false;
            }
            for (int i = 0; i < m_Keys.Length; i++)
            {
                Keyframe a = m_Keys[i], b = other.m_Keys[i];
                if (a.time != b.time || a.value != b.value || a.inTangent != b.inTangent || a.outTangent != b.outTangent)
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = m_Keys.Length;
            for (int i = 0; i < m_Keys.Length; i++)
            {
                hash = hash * 31 + m_Keys[i].time.GetHashCode() ^ m_Keys[i].value.GetHashCode();
            }
            return hash;
        }
    }
}
