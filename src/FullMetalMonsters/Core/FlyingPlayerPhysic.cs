/*
 * Player body that switches between ground and flight modes. ApplyInput turns a world-space move
 * and view direction into local forward, strafe, turn and pitch amounts. DoOnUpdate feeds these to
 * the animator, adds gravity by hand when not flying, measures height above ground and rotates the
 * body. SetIsFlying and the IsFlying setter switch Rigidbody drag and level the pitch on landing,
 * and UpdateView mirrors the state into the injected view, forcing a landing on death. The class
 * keeps its own grounded flag, which only the flight switch changes, instead of the base
 * sphere-cast result.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class FlyingPlayerPhysic : BasePlayerPhysic, IPlayerPhysic
    {
        private float _turnAmount;
        private float _forwardAmount;
        private float _strafeAmount;
        private float _pitchAmount;
        /// <summary>
        /// Hides the base field; true on the ground and false in flight, and only SetIsFlying
        /// changes it.
        /// </summary>
        private bool _isGrounded = true;
        private bool _isStrafing;
        private bool _isFlying;
        private float _resistance;
        private float _delta;
        
        /// <summary>
        /// Plane that ApplyInput projects the view direction onto before measuring turn: world up
        /// on the ground, the body's up axis in flight.
        /// </summary>
        public Vector3 PlaneNormal
        {
            get
            {
                if (!_isFlying)
                {
                    return Vector3.up;
                }
                
                return transform.up;
            }
        }

        protected override void DoOnInit(DinoInstance config)
        {
            _resistance = config.GetData().Resistance;
            _animator.enabled = true;
            // Config values are divided by 3.6, so 36 becomes 10.
            _flyUpSpeed = config.GetData().FlyUpSpeed / 3.6f;
            _flyDownSpeed = config.GetData().FlyDownSpeed / 3.6f;
        }

        public float ForwardAmount => _forwardAmount;

        public float TurnAmount => _turnAmount;

        public float StrafeAmount => _strafeAmount;

        public bool IsGrounded => _isGrounded;

        public bool InHangar { get; set; }

        private float _animBlend = 0.2f;
        private float _turnSpeed = 1f;
        [SerializeField]
        private float _pitchChangeSpeed = 180f;
        private float _flyUpSpeed = 0.75f;
        private float _flyDownSpeed = 1f;
        private float _flyingForwardDuration;

        public float FlyUpSpeed => _flyUpSpeed;

        public float FlyDownSpeed => _flyDownSpeed;

        public float MinLandingDistance => _configData.MinimumLandingDistance;

        /// <summary>
        /// True when Default or Collision geometry lies within MinimumLandingDistance straight
        /// below the pivot.
        /// </summary>
        public bool CanLand => Physics.Raycast(transform.position, Vector3.down, MinLandingDistance, _groundMask);

        /// <summary>
        /// Acts only on a real change. Landing also zeroes the forward amount, so the animator
        /// stops receiving the last flight input.
        /// </summary>
        public void SetIsFlying(bool isFlying)
        {
            if (isFlying != _isFlying)
            {
                if (!_isFlying)
                {
                    IsFlying = true;
                    _isGrounded = false;
                }
                else
                {
                    _forwardAmount = 0;
                    IsFlying = false;
                    _isGrounded = true;
                }
            }
        }

        public void ApplyInput(Vector3 moveDirection, Vector3 viewDirection, bool isStrafe)
        {
            // A view direction with squared length under 0.1 leaves every stored amount unchanged,
            // including those from the move input.
            if (viewDirection.sqrMagnitude < 0.1f)
            {
                return;
            }
            var frameInput = moveDirection;
            
            _viewDirection = viewDirection;
            
            //remap in local space
            moveDirection = transform.InverseTransformDirection(moveDirection);
            //ignore pitch and roll
            moveDirection = Vector3.ProjectOnPlane(moveDirection, Vector3.up);

            // Rescales the flattened local direction to the raw input's length, so an input of
            // length 0.5 stays 0.5 after losing its vertical part.
            moveDirection = moveDirection.normalized * frameInput.magnitude;
            
            var localViewDirection = transform.InverseTransformDirection(viewDirection);
            
            var viewLocal = Vector3.ProjectOnPlane(localViewDirection, PlaneNormal);
            
            // Signed yaw to the view direction divided by pi, in the range -1 to 1: 0 straight
            // ahead, 0.5 at 90 degrees right, ±1 directly behind.
            _turnAmount = Mathf.Atan2(viewLocal.x, viewLocal.z) / Mathf.PI;
            // Pitch as the x euler angle of the local look rotation, in degrees from 0 to 360.
            _pitchAmount = Quaternion.LookRotation(localViewDirection).eulerAngles.x;
            
            // The size of the turn is divided by _turnSpeed and compared with _delta to pick the
            // Lerp factor. A turn that fits within _delta jumps fully (factor 1); otherwise the
            // factor is _delta over the turn. For example, 0.5 with _delta 0.1 gives 0.2.
            var turnTimeNormalized = Mathf.Abs(-Mathf.Atan2(viewLocal.x, viewLocal.z) / Mathf.PI) / _turnSpeed;
            
            float delta;
            
            if (turnTimeNormalized <= _delta)
            {
                delta = 1;
            }
            else
            {
                delta = _delta / turnTimeNormalized;
            }
            if (isStrafe)
            {
                _turnAmount = Mathf.Lerp(_turnAmount, (Mathf.Atan2(viewLocal.x, viewLocal.z)) / Mathf.PI, delta);
                // While strafing, forward and strafe come straight from the local move.
                _forwardAmount = moveDirection.z;
                _strafeAmount = moveDirection.x;
            }
            else
            {
                _turnAmount = Mathf.Lerp(_turnAmount, Mathf.Atan2(viewLocal.x, viewLocal.z) / Mathf.PI, delta);

                // Forward is how much the input points along the body (0 to 1) times its size,
                // plus half the local forward part, clamped to 0 to 1. Full input ahead gives 1 +
                // 0.5, clamped to 1; sideways gives 0; backward gives -0.5, clamped to 0.
                _forwardAmount = Mathf.Clamp01(Mathf.Clamp01(Vector3.Dot(frameInput.normalized, transform.forward)) *
                                               moveDirection.magnitude
                                               + moveDirection.z * 0.5f);

                _strafeAmount = moveDirection.x;
            }

            _isStrafing = isStrafe;
        }

        public void SetApplyRootMotion(bool? aplyRootMotion)
        {
            _applyRootMotion = aplyRootMotion;
        }

        public bool IsStrafing => _isStrafing;

        public Rigidbody Body => _rigidbody;

        public bool IsFlying 
        { 
            get => _isFlying; 
            set
            {
                _isFlying = value;
                // Drag 5 damps motion quickly in flight. On landing, drag drops to 0.05 and the
                // euler x is zeroed, so the body stands level in pitch.
                if (value)
                {
                    _rigidbody.drag = 5;
                }
                else
                {
                    _rigidbody.drag = 0.05f;
                    transform.eulerAngles = Vector3.ProjectOnPlane(transform.eulerAngles, Vector3.right);
                }
            }
        }

        protected override void DoOnUpdate(float delta)
        {
            // Damped with a 0.2 s blend time, so the animator eases toward new amounts.
            _animator.SetFloat("Forward", _forwardAmount, _animBlend, delta);
            _animator.SetFloat("Strafe", _strafeAmount, _animBlend, delta);
            _animator.SetFloat("Turn", _turnAmount, _animBlend, delta);
            _animator.SetBool("OnGround", _isGrounded);
            _animator.SetBool("IsStrafing", _isStrafing);
            _animator.SetBool("IsFlying", _isFlying);
            _animator.SetInteger("Ability", _abilityCode);

            // Gravity is added each update as an impulse of g times mass times the fixed step,
            // scaled by GravityMultiplier while airborne on foot. It uses fixedDeltaTime, not
            // delta.
            if (!_isFlying)
            {
                if (!_isGrounded)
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

            // Unity gravity is enabled when not flying, alongside the impulse above.
            _rigidbody.useGravity = !_isFlying;

            //forward duration
            if (Mathf.Abs(_forwardAmount) >= Mathf.Epsilon)
            {
                _flyingForwardDuration += delta;
                _animator.SetFloat("FlyingForwardDuration", _flyingForwardDuration);
            }
            else
            {
                _flyingForwardDuration = 0;
                _animator.SetFloat("FlyingForwardDuration", _flyingForwardDuration);
            }

            //update distance to ground
            if (Physics.Raycast(transform.position, Vector3.down, out var hitInfo, float.MaxValue,  LayerMask.GetMask("Default", "Collision")))
            {
                _distanceToGround = hitInfo.distance;
            }
            else
            {
                _distanceToGround = 0;
            }
            
            
            
            //apply angles

            if (_isFlying)
            {
                // One-button flight turns toward the full view direction, pitch included;
                // otherwise the turn is yaw only.
                if (_matchSettings.FlyByOneButton)
                {
                    TurnToViewDirection(_viewDirection, delta);    
                }
                else
                {
                    ApplyTurnRotation(_viewDirection, delta);
                }
            }
            else
            {
                ApplyTurnRotation(_viewDirection, delta);
                // On the ground, roll and pitch are cleared after each turn.
                RefreshBank();           
            }
            
            // apply distance to ground to animator
            _animator.SetFloat("Height", _distanceToGround);
        }

        /// <summary>
        /// Blends the current pitch halfway toward _pitchAmount with wraparound, clears roll, and
        /// rotates at most StationaryTurnSpeed times deltaTime degrees toward the result.
        /// </summary>
        protected void ApplyPitchRotation(Vector3 viewDirection, float deltaTime)
        {
            var eulerAngles = transform.eulerAngles;
            
            eulerAngles.x = Mathf.LerpAngle(eulerAngles.x, _pitchAmount, 0.5f);
            eulerAngles.z = 0;
            
            transform.rotation = Quaternion.RotateTowards(transform.rotation, 
                Quaternion.Euler(eulerAngles),  _configData.StationaryTurnSpeed * deltaTime);

        }

        private void RefreshBank()
        {
            var localEulerAngles = transform.localEulerAngles;
            localEulerAngles.z = 0;
            localEulerAngles.x = 0;
            transform.localEulerAngles = localEulerAngles;
        }

        private void ApplyResistance(float delta)
        {
            var resistanceDirectionAgainstVelocity = _rigidbody.velocity;
            var velocityNormalized = resistanceDirectionAgainstVelocity.normalized;
            var resistanceRatio = new Vector3(
                Mathf.Clamp(0, _resistance, Mathf.Abs(resistanceDirectionAgainstVelocity.x)),
                Mathf.Clamp(0, _resistance, Mathf.Abs(resistanceDirectionAgainstVelocity.y)),
                Mathf.Clamp(0, _resistance, Mathf.Abs(resistanceDirectionAgainstVelocity.z))
                );
            _rigidbody.AddForce(Vector3.Scale(velocityNormalized, -resistanceRatio));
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
                _playerView.IsFlying = _isFlying;
                _playerView.AbilityCode = _abilityCode;
                _playerView.DistanceToGround = _distanceToGround;
                // A dead player is forced out of flight, which also restores ground drag and
                // levels the pitch.
                if (_playerView.IsDead)
                {
                    SetIsFlying(false);
                }
            }
        }
    }
}
