// Stand-in for Unity's AnimationCurve: only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    // A curve through keyframes, a cubic Hermite spline between each pair of keys built from their
    // tangents. Before the first key and after the last one it holds that key's value.
    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] m_Keys;

        public AnimationCurve()
        {
            m_Keys = new Keyframe[0];
        }

        // The keys are kept sorted by time.
        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Keyframe[] original = (Keyframe[])m_Keys.Clone();
            int[] order = new int[m_Keys.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            // Stable: keys at the same time keep their order.
            Array.Sort(order, (p, q) =>
            {
                int byTime = original[p].time.CompareTo(original[q].time);
                return byTime != 0 ? byTime : p.CompareTo(q);
            });
            for (int i = 0; i < order.Length; i++)
            {
                m_Keys[i] = original[order[i]];
            }
        }

        // A copy of the keys.
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
        }

        public int length
        {
            get { return m_Keys.Length; }
        }

        // A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            Keyframe start = new Keyframe(timeStart, valueStart);
            start.outTangent = slope;
            Keyframe end = new Keyframe(timeEnd, valueEnd);
            end.inTangent = slope;
            return new AnimationCurve(start, end);
        }

        // 0 for a curve without keys.
        public float Evaluate(float time)
        {
            int count = m_Keys.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            if (time >= m_Keys[count - 1].time)
            {
                return m_Keys[count - 1].value;
            }
            int next = 1;
            while (m_Keys[next].time <= time)
            {
                next++;
            }
            Keyframe k0 = m_Keys[next - 1];
            Keyframe k1 = m_Keys[next];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // A stepped key holds its value until the next key.
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * k0.outTangent * dt + h01 * k1.value + h11 * k1.inTangent * dt;
        }
    }
}
