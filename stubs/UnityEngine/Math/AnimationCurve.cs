// Stand-in for the Unity engine's API: AnimationCurve and Keyframe (Hermite evaluation between keys, clamped outside them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Keyframe> _Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            _Keys.AddRange(keys);
            Sort();
        }

        public AnimationCurve()
        {
        }

        public float Evaluate(float time)
        {
            if (_Keys.Count == 0)
                return 0f;
            // Before the first key and after the last, this stub always returns the end key's
            // value. Unity instead follows the curve's preWrapMode and postWrapMode, which can
            // loop or ping-pong, and only clamps under the default mode.
            if (time <= _Keys[0].time)
                return _Keys[0].value;
            Keyframe last = _Keys[_Keys.Count - 1];
            if (time >= last.time)
                return last.value;
            int i = 1;
            while (_Keys[i].time < time)
                i++;
            Keyframe k0 = _Keys[i - 1];
            Keyframe k1 = _Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
                return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        void Sort() => _Keys.Sort((a, b) => a.time.CompareTo(b.time));
    }
}
