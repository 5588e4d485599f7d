// Stand-in for the Unity engine's AnimationCurve (UnityEngine): keys sorted by time, evaluated linearly between them and clamped outside them, working.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public int AddKey(float time, float value)
        {
            // Here a second key at an existing time is inserted beside it, unlike Unity, whose
            // AddKey then adds nothing and returns -1.
            return Insert(new Keyframe(time, value, 0f, 0f));
        }

        public int MoveKey(int index, Keyframe key)
        {
            _keys.RemoveAt(index);
            return Insert(key);
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
            {
                return 0f;
            }
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            for (var i = 1; i < _keys.Count; i++)
            {
                var next = _keys[i];
                if (time <= next.time)
                {
                    var prev = _keys[i - 1];
                    var span = next.time - prev.time;
                    var t = span > 0f ? (time - prev.time) / span : 1f;
                    // Key tangents are ignored and values between keys are linear, unlike Unity,
                    // which interpolates with a Hermite curve through the tangents.
                    return prev.value + (next.value - prev.value) * t;
                }
            }
            return _keys[_keys.Count - 1].value;
        }

        private int Insert(Keyframe key)
        {
            var index = 0;
            while (index < _keys.Count && _keys[index].time < key.time)
            {
                index++;
            }
            _keys.Insert(index, key);
            return index;
        }
    }
}
