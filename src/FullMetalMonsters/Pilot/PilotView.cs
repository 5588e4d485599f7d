/*
 * Drives an Animator from one remembered pose: SetPose turns the previous pose's bool parameter
 * off and the new one on, and OnEnable sets the remembered pose again whenever the object is
 * re-enabled.
 */
using UnityEngine;

namespace FullMetalMonsters.Pilot
{
    public class PilotView : MonoBehaviour, IPilotView
    {
        [SerializeField]
        private Animator _animator;

        private string _pose;

        void OnEnable()
        {
            if (!string.IsNullOrEmpty(_pose))
                _animator.SetBool(_pose, true);
        }

        public void SetPose(string pose)
        {
            if (!string.IsNullOrEmpty(_pose))
                _animator.SetBool(_pose, false);
            _pose = pose;
            _animator.SetBool(pose, true);
        }
    }
}
