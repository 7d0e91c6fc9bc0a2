// Stand-in for UnityEngine.AnimationCurve, Keyframe and Gradient (Unity engine).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// <summary>
        /// Because keys is a plain field here, changing an element changes the curve at once;
        /// Unity's keys property returns a copy that must be assigned back.
        /// </summary>
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
            Array.Sort(this.keys, (a, b) => a.time.CompareTo(b.time));
        }

        public AnimationCurve() : this(new Keyframe[0]) { }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }

        // Cubic Hermite between keys, clamped outside them (Unity's default wrap mode).
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (keys[i].time < time)
            {
                i++;
            }
            Keyframe k0 = keys[i - 1], k1 = keys[i];
            float dt = k1.time - k0.time;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = float.IsInfinity(k0.outTangent) ? 0f : k0.outTangent * dt;
            float m1 = float.IsInfinity(k1.inTangent) ? 0f : k1.inTangent * dt;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                return k0.value;
            }
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }
    }
}
