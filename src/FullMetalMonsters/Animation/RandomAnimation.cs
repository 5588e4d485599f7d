/*
 * Animator state behaviour that, while its state plays, repeatedly sets an integer parameter to
 * the Number of a randomly chosen entry. Entries are weighted by Probability, and each chosen
 * entry's RestDuration passes before the next pick. Instances with no parameter name, an empty
 * list or null entries destroy themselves on Awake.
 */
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Animation
{
    public class RandomAnimation : StateMachineBehaviour
    {
        [System.Serializable]
        public class Pair
        {
            public int Number;
            public float Probability;
            public float RestDuration;
        }
        
        public List<Pair> AnimationList = new List<Pair>();
        public string Parameter;
        
        private float _timer;

        void Awake()
        {
            if (string.IsNullOrEmpty(Parameter) || AnimationList.Count == 0 || 
                AnimationList.Any(u => u == null))
            {
                Debug.LogWarning("Remove RandomAnimation from " + name + " due to invalid parameters");
                Destroy(this);
            }
        }

        public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            _timer = 0;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            if (_timer <= 0)
            {
                var anim = AnimationList.GetWeightedRandom(u => u.Probability);
                // When nothing is picked the timer stays at or below zero, so a pick is tried
                // again on the next update.
                if (anim != null)
                {
                    if (!string.IsNullOrEmpty(Parameter))
                    {
                        animator.SetInteger(Parameter, anim.Number);
                    }

                    _timer = anim.RestDuration;
                }
            }

            // The timer drops by the fixed time step on every state update, not by the real frame
            // time; with RestDuration 2 and a 0.02 step the next pick comes after about 100
            // updates.
            _timer -= Time.fixedDeltaTime;
        }
    }
}
