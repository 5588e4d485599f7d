/*
 * Ground movement for a walking character, built on the shared player-physics base. ApplyInput
 * turns world-space move and view directions into turn, forward and strafe amounts. DoOnUpdate
 * feeds those amounts to the Animator and applies a gravity impulse, and UpdateView copies them
 * into the player view. ApplyInput reads the delta stored by the last DoOnUpdate, so its turn
 * blending depends on that call having run. Flying is always reported as off.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityEngine.Rendering;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core
{
    public class WalkingPlayerPhysic : BasePlayerPhysic, IPlayerPhysic
    {
        private Vector3 _groundNormal = Vector3.up;
        private float _groundCheckDistance;
        private List<Weapon> _equipment = new List<Weapon>();
        private float _turnAmount;
        private float _forwardAmount;
        private float _strafeAmount;
        private bool _isStrafing;
        private float _delta;
        private float _animBlend = 0.2f;
        private float _turnSpeed = 1f;

        public bool InHangar { get; set; }

        public Rigidbody Body
        {
            get { return _rigidbody; }
        }

        public bool IsFlying
        {
            get { return false; }
            set { }
        }


        protected override void LateUpdate()
        {
            base.LateUpdate();

            // While strafing, the body turns toward the stored view direction after the base late
            // update.
            if (_isStrafing)
            {
                ApplyTurnRotation(_viewDirection, Time.deltaTime);
            }
        }

        protected override void OnDestroy()
        {
            // The equipped weapons are disposed after the base cleanup.
            base.OnDestroy();
            _equipment.ForEach((Weapon eq) =>
            {
                eq.Dispose();
            }
            );
        }

        protected override void DoOnUpdate(float delta)
        {
            _delta = delta;

            var animator = _animator;
            animator.SetFloat("Forward", _forwardAmount, _animBlend, delta);
            animator.SetFloat("Strafe",_strafeAmount,_animBlend, delta);
            animator.SetFloat("Turn", _turnAmount, _animBlend,delta);
            animator.SetBool("OnGround", IsGrounded);
            animator.SetBool("IsStrafing", _isStrafing);
            animator.SetInteger("Ability", _abilityCode);

            // In the air, gravity is scaled by the config's GravityMultiplier; on the ground,
            // plain gravity is applied. Each impulse is weight times one fixed step: mass 100 with
            // gravity -9.81 and a 0.02 step gives -19.62, whatever delta is.
            if (!IsGrounded)
            {
                _rigidbody.AddForce(_configData.GravityMultiplier * Physics.gravity * _rigidbody.mass *
                                    Time.fixedDeltaTime,
                    ForceMode.Impulse);
            }
            else
            {
                _rigidbody.AddForce(Physics.gravity * _rigidbody.mass * Time.fixedDeltaTime, ForceMode.Impulse);
            }
        }

        protected override void DoOnInit(DinoInstance config)
        {
            _animator.enabled = true;
        }

        public void ApplyInput(Vector3 moveDirection, Vector3 viewDirection, bool isStrafe)
        {
            // A view vector shorter than about 0.32 is ignored, and the previous amounts stay in
            // place.
            if (viewDirection.sqrMagnitude < 0.1f)
            {
                return;
            }

            // The original world vector is kept so the ground-projected local direction can be
            // rescaled to the full input length.
            var moveLen = moveDirection;
            moveDirection = transform.InverseTransformDirection(moveDirection);
            moveDirection = Vector3.ProjectOnPlane(moveDirection, _groundNormal);

            var local = transform.InverseTransformDirection(viewDirection);
            moveDirection = moveDirection.normalized * moveLen.magnitude;

            _viewDirection = Vector3.ProjectOnPlane(viewDirection, _groundNormal);
            local = Vector3.ProjectOnPlane(local, _groundNormal);

            // The view angle as a fraction of a half turn, divided by the turn speed, is the time
            // the turn would take. A view 90 degrees to the right gives 0.5, so with a delta of
            // 0.02 the turn amount moves 4 percent of the way per call. It snaps when turnTime is
            // at most delta.
            float turnTime = Mathf.Abs(-(Mathf.Atan2(local.x, local.z) / Mathf.PI)) / _turnSpeed;
            float turnLerp;
            if (turnTime <= _delta)
            {
                turnLerp = 1f;
            }
            else
            {
                turnLerp = _delta / turnTime;
            }

            if (isStrafe)
            {
                _turnAmount = Mathf.Lerp(_turnAmount, Mathf.Atan2(local.x, local.z) / Mathf.PI, turnLerp);
                _forwardAmount = moveDirection.z;
                _strafeAmount = moveDirection.x;
            }
            else
            {
                _turnAmount = Mathf.Lerp(_turnAmount, Mathf.Atan2(local.x, local.z) / Mathf.PI, turnLerp);
                // Forward mixes how far the move points along the facing with half the local
                // forward component, clamped to the range 0 to 1. Straight ahead with length 1
                // gives 1 plus 0.5, clamped to 1. Sideways gives 0. Backwards gives -0.5, clamped
                // to 0.
                _forwardAmount =
                    Mathf.Clamp01(Mathf.Clamp01(Vector3.Dot(moveLen.normalized, transform.forward)) *
                                  moveDirection.magnitude +
                                  moveDirection.z * 0.5f);
                _strafeAmount = moveDirection.x;
            }

            _isStrafing = isStrafe;
            // An explicit override wins; when none is set, root motion is on only while grounded.
            _animator.applyRootMotion = _applyRootMotion ?? IsGrounded;
        }

        /// <summary>
        /// Passing null restores the grounded-based default.
        /// </summary>
        public void SetApplyRootMotion(bool? aplyRootMotion)
        {
            _applyRootMotion = aplyRootMotion;
        }

        protected override void UpdateView(float delta)
        {
            if (_playerView != null)
            {
                _playerView.IsGrounded = IsGrounded;
                _playerView.TurnAmount = _turnAmount;
                _playerView.StrafeAmount = _strafeAmount;
                _playerView.ForwardAmount = _forwardAmount;
                _playerView.IsStrafing = _isStrafing;
                _playerView.IsFlying = false;
                _playerView.AbilityCode = _abilityCode;
            }
        }
    }
}
