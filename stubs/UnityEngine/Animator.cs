// Stand-in for the Unity engine's Animator (UnityEngine): plays nothing and has no controller (so no declared parameters); keeps the parameter values that are set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorControllerParameter[] parameters => new AnimatorControllerParameter[0];

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public void SetFloat(string name, float value, float dampTime, float deltaTime)
        {
            var current = GetFloat(name);
            var step = dampTime > 0f ? System.Math.Min(1f, deltaTime / dampTime) : 1f;
            _floats[name] = current + (value - current) * step;
        }

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out var value) ? value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            _ints[name] = value;
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return default;
        }
    }
}
