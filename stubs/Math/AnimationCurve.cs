// Stand-in for UnityEngine.AnimationCurve (Unity engine): keyframes joined by cubic Hermite segments.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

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
            // Times outside the keys are always clamped to the end values. This stub has no
            // preWrapMode or postWrapMode, which Unity can set to loop or ping-pong.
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
            if (m_Keys.Length != other.m_Keys.Length)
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
