// Stand-in for the Unity engine's Animator (UnityEngine): plays nothing and has no controller (so no declared parameters); keeps the parameter values that are set on it; root motion comes from the gait parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // With no clips, the gait parameters stand for the clips' root motion: "Forward" and
        // "Strafe" at 1 move the body RootSpeed metres a second, "Turn" at 1 turns it RootTurnSpeed
        // degrees a second (about the 30 km/h a walker's config shows).
        private const float RootSpeed = 8f;
        private const float RootTurnSpeed = 180f;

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

        /// <summary>The physics step's root motion of every animator that applies it.</summary>
        internal static void ApplyRootMotion(float deltaTime)
        {
            foreach (var animator in FindObjectsOfType<Animator>())
            {
                if (animator.enabled && animator.applyRootMotion && animator.updateMode == AnimatorUpdateMode.AnimatePhysics)
                {
                    var body = animator.transform;
                    var delta = (body.forward * animator.GetFloat("Forward") + body.right * animator.GetFloat("Strafe")) * RootSpeed * animator.speed * deltaTime;
                    body.position += delta;
                    body.rotation = Quaternion.Euler(0f, animator.GetFloat("Turn") * RootTurnSpeed * animator.speed * deltaTime, 0f) * body.rotation;
                    var rigidbody = animator.GetComponent<Rigidbody>();
                    if (rigidbody != null)
                    {
                        rigidbody.velocity = delta / deltaTime;
                    }
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return default;
        }
    }
}
