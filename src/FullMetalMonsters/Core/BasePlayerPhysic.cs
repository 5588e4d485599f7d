/*
 * Shared Unity physics base for a player body. Awake builds a child targeting box collider and
 * sets up the Rigidbody and Animator, Init applies per-dino config, and Start registers the
 * component with an injected simulation update service. InjectSimulationUpdateService must
 * therefore run before Start and OnDestroy. Each simulation tick, DoUpdate runs a sphere-cast
 * ground check, then the subclass's DoOnUpdate and UpdateView, then resizes the targeting box to
 * the player's on-screen marker size. Weapon models are attached by slot index to transforms from
 * PhysicDummiesHolder, and LateUpdate copies slot poses from the injected view onto those
 * transforms.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    [RequireComponent(typeof(PhysicDummiesHolder))]
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public abstract class BasePlayerPhysic : MonoBehaviour, IUpdatable
    {
        /// <summary>
        /// Maps a slot index to the weapon attached there; EquipSlot refuses an index that is
        /// already taken, and UnequipSlot frees it.
        /// </summary>
        private readonly Dictionary<int, IWeaponModel> _slotsEquipment = new Dictionary<int, IWeaponModel>();

        /// <summary>
        /// Replaced by Init with the dino's data; until then, reads see a default DinoConfigData.
        /// </summary>
        protected DinoConfigData _configData = new DinoConfigData();
        private BoxCollider _targetingBoxCollider;

        private SimulationUpdateService _simulationUpdate;
        private PhysicDummiesHolder _dummiesHolder;
        private bool _targetingEnabled;
        protected IPlayerView _playerView;
        protected CapsuleCollider _capsuleCollider;
        protected Rigidbody _rigidbody;
        protected Animator _animator;
        protected bool _isGrounded;
        protected Vector3 _groundNormal;
        protected float _distanceToGround;
        protected Vector3 _viewDirection;
        /// <summary>
        /// Read by SetAbility to pick a fallback ability code when the current one is switched off.
        /// </summary>
        protected AbilityState.AbilitiesMask _abilityMask;
        /// <summary>
        /// Current ability value, which the flying subclass pushes to the animator's Ability
        /// parameter; starts at 0.
        /// </summary>
        protected int _abilityCode = 0;
        protected float _ignoreAngle;
        protected MatchSettings _matchSettings;
        private float _minPixels;
        private float _maxPixels;
        private RaycastHit _raycastHit;
        protected int _groundMask;
        /// <summary>
        /// Fraction of capsule height added above the capsule center as the ground-check origin;
        /// Init sets it, with 0.3 as the default.
        /// </summary>
        private float _heighMultiplier;
        public SizeController sizeController;
        private Camera _mainCamera;
        
        public IUpdatable Updatable => this;
        public int UpdateQueue { get; }
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set;}
        
        /// <summary>
        /// Fetched on first use and cached.
        /// </summary>
        private PhysicDummiesHolder Dummies
        {
            get
            {
                if (_dummiesHolder == null)
                {
                    _dummiesHolder = GetComponent<PhysicDummiesHolder>();
                }

                return _dummiesHolder;
            }
        }

        /// <summary>
        /// Setting this also toggles the targeting collider's object, so it needs the collider that
        /// Awake creates.
        /// </summary>
        public bool TargetingEnabled
        {
            set
            {
                _targetingEnabled = value;
                _targetingBoxCollider.gameObject.SetActive(value);
            }
            get => _targetingEnabled;
        }
        
        public float Size => _capsuleCollider.radius;

        protected abstract void UpdateView(float delta);
        protected abstract void DoOnUpdate(float delta);
        protected abstract void DoOnInit(DinoInstance config);

        /// <summary>
        /// A non-null value from SetGroundedOverride wins over the sphere-cast result.
        /// </summary>
        public bool IsGrounded => _groundedOverride ?? _isGrounded;
        protected bool? _groundedOverride;
        protected bool? _applyRootMotion;

        /// <summary>
        /// Writes the Rigidbody's mass, so it needs Awake to have run; DoOnInit runs last so the
        /// subclass sees the loaded config.
        /// </summary>
        public void Init(DinoInstance config, ConfigService configService, MatchSettings matchSettings)
        {
            _configData = config.GetData();
            _ignoreAngle = configService.GetDesignFloat("IgnoreRotationAngleDegrees", 5);
            _heighMultiplier = configService.GetDesignFloat("DinoHeightMultiplierForGrondCheck", 0.3f);
            
            _rigidbody.mass = _configData.Mass;
            _matchSettings = matchSettings;

            DoOnInit(config);
        }

        private void Awake()
        {
            // The targeting box sits on its own child object on the Targeting layer, so it can be
            // toggled apart from the body colliders. A DamageReceiver with a SphereCollider must
            // exist among the children. Its world position is used as the child's local position.
            var targetingColliderHolder = new GameObject("Targeting Collider");
            targetingColliderHolder.transform.SetParent(transform, false);
            var damageReceiver = GetComponentInChildren<DamageReceiver>();
            targetingColliderHolder.transform.localPosition = damageReceiver.transform.position;
            _targetingBoxCollider = targetingColliderHolder.AddComponent<BoxCollider>();
            _targetingBoxCollider.center =
                damageReceiver
                    .GetComponent<SphereCollider>()
                    .center;
            
            targetingColliderHolder.AddComponent<PlayerTargeter>();
            targetingColliderHolder.layer = LayerMask.NameToLayer("Targeting");
            
            _capsuleCollider = GetComponent<CapsuleCollider>();

            _rigidbody = GetComponent<Rigidbody>();
            _animator = GetComponent<Animator>();

            // All rotation is frozen, so only code writing to the transform turns the body;
            // gravity is left to subclasses.
            _rigidbody.constraints =
                RigidbodyConstraints.FreezeRotationX |
                RigidbodyConstraints.FreezeRotationZ |
                RigidbodyConstraints.FreezeRotationY;
            _rigidbody.useGravity = false;
            // The animator steps in the physics loop and starts disabled; subclasses enable it in
            // DoOnInit when they need it.
            _animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
            _animator.enabled = false;
            // Layers that the ground sphere-cast and the landing rays hit.
            _groundMask = LayerMask.GetMask("Default", "Collision");
            
        }

        private void Start()
        {
            // _simulationUpdate must already be injected; ViewSpawner does this right after
            // AddComponent, before Start runs.
            _simulationUpdate.AddToUpdateQueue(this);
        }

        protected virtual void LateUpdate()
        {
            UpdateSlots();
        }

        /// <summary>
        /// Order matters: ground state is refreshed before the subclass moves and animates, and the
        /// view then receives the values DoOnUpdate just produced.
        /// </summary>
        public void DoUpdate(float delta)
        {
            GroundCheck();
            DoOnUpdate(delta);
            UpdateView(delta);
            UpdateTargeting();
        }

        private void UpdateTargeting()
        {
            if (_targetingEnabled)
            {
                if (_mainCamera == null)
                {
                    _mainCamera = Camera.main;
                }


                var directionBetween = _targetingBoxCollider.transform.position - _mainCamera.transform.position;
                // A dot product under 0.5 means the box is more than 60 degrees off the camera's
                // forward axis. In that case the resize is skipped and the previous size is kept.
                var dotViewDir = Vector3.Dot(_mainCamera.transform.forward, directionBetween.normalized); 

                if (dotViewDir < 0.5f)
                {
                    return;  
                }
                
                // Projects the point at the configured height above the pivot; the resize only
                // happens when this point lands inside the screen and in front of the camera (z >
                // 0).
                var playerPos = _mainCamera.WorldToScreenPoint(transform.position + Vector3.up * _configData.Height);

                if (playerPos.x > 0 &&
                    playerPos.x < Screen.width &&
                    playerPos.y > 0 &&
                    playerPos.y < Screen.height &&
                    playerPos.z > 0
                )
                {
                    float screenSize = sizeController.CalculateScreenSize(_mainCamera, transform.position + Vector3.up * _configData.Height);
                    // Two screen points, half a marker width on either side of the projected
                    // point, are unprojected at the same depth, so their distance is the marker's
                    // width in the world. For example, a 200 px marker whose edge points land 4
                    // units apart gives a 2 by 2 box, 0.1 deep.
                    var p1 = _mainCamera.ScreenToWorldPoint(playerPos - Vector3.left * screenSize * 0.5f);
                    var p2 = _mainCamera.ScreenToWorldPoint(playerPos - Vector3.right * screenSize * 0.5f);

                    var size = (p1 - p2).magnitude * 0.5f;
                    _targetingBoxCollider.size = new Vector3(size, size, 0.1f);
                    // Turning the box with the camera keeps its flat face toward the view,
                    // matching the marker.
                    _targetingBoxCollider.transform.rotation = _mainCamera.transform.rotation;
                }
            }
            
        }

        public void ApplyImpulse(Vector3 force)
        {
            // Velocity is zeroed first, so the impulse replaces the current motion instead of
            // adding to it.
            _rigidbody.velocity = Vector3.zero;
            _rigidbody.AddForce(force, ForceMode.Impulse);
        }

        public void SetGroundedOverride(bool? isGrounded)
        {
            _groundedOverride = isGrounded;
        }

        /// <summary>
        /// On activation, the code only rises, when the new value is at least the current one.
        /// Switching off the current value walks the enum values in order and keeps the last one
        /// whose flag is set in _abilityMask. If no flag is set, the code stays as it is. Switching
        /// off any other value changes nothing.
        /// </summary>
        public virtual void SetAbility(AbilityState.AbilitiesMask abilityType, bool active)
        {
            int value = Convert.ToInt32(abilityType);
            if (active)
            {
                if (value >= _abilityCode)
                {
                    _abilityCode = value;
                }
            }
            else if (value == _abilityCode)
            {
                foreach (AbilityState.AbilitiesMask abilitiesMask in EnumUtil.GetValues<AbilityState.AbilitiesMask>())
                {
                    if (_abilityMask.HasFlag(abilitiesMask))
                    {
                        _abilityCode = Convert.ToInt32(abilitiesMask);
                    }
                }
            }
        }

        private void GroundCheck()
        {
            // The cast starts above the capsule center by height times multiplier and travels the
            // height plus that offset. For example, height 2 and multiplier 0.3 start 0.6 above
            // the center and reach 2.6 down.
            var originHeight = _capsuleCollider.height * _heighMultiplier;
            var origin = transform.position + _capsuleCollider.center;
            origin.y += originHeight;

            if (Physics.SphereCast(origin, _capsuleCollider.radius, 
                Vector3.down, out _raycastHit, _capsuleCollider.height + originHeight, _groundMask))
            {
                _isGrounded = true;
                _groundNormal = _raycastHit.normal;
                // Distance is zeroed on a hit but left as it was on a miss.
                _distanceToGround = 0f;
            }
            else
            {
                _isGrounded = false;
                // When airborne, the normal falls back to world up.
                _groundNormal = Vector3.up;
            }
        }

        protected virtual void OnDestroy()
        {
            _simulationUpdate.RemoveFromUpdateQueue(this);
        }
        
        public void EquipSlot(int index, IWeaponModel weapon)
        {
            if (_slotsEquipment.ContainsKey(index))
            {
                // A duplicate equip is logged and the weapon is neither attached nor stored.
                Debug.LogError("Equipping multiple equipment on same slot");
                return;
            }

            // Indices past the holder's slot list are skipped silently. Attaching needs a Player
            // component on this object or a parent.
            if (index < Dummies.WeaponSlots.Count)
            {
                weapon.AttachToSlot(Dummies.WeaponSlots[index], gameObject.GetComponentInParentNew<Player>().WeaponPlatformSyncTarget);
                _slotsEquipment[index] = weapon;
            }
        }

        /// <summary>
        /// Detaches and returns the weapon so the caller can reuse it; an empty slot logs an error
        /// and returns null.
        /// </summary>
        public IWeaponModel UnequipSlot(int index)
        {
            if (_slotsEquipment.ContainsKey(index))
            {
                var equipment = _slotsEquipment[index];
                equipment.Detach();
                _slotsEquipment.Remove(index);
                return equipment;
            }
            Debug.LogError("Unequipping null equipment");
            
            return null;
        }

        public void InjectView(IPlayerView view)
        {
            _playerView = view;
        }

        private void UpdateSlots()
        {
            if (_playerView == null)
            {
                return;
            }
            
            var playerWeaponSlot = _playerView.Slots;
            // Copies only as many poses as both lists hold, so a view with a different slot count
            // overruns neither list.
            for (int i = 0, cnt = Mathf.Min(playerWeaponSlot.Count, Dummies.WeaponSlots.Count); i < cnt; ++i)
            {
                Dummies.WeaponSlots[i].SetPositionAndRotation(playerWeaponSlot[i].position, playerWeaponSlot[i].rotation);
            }
        }

        protected void TurnToViewDirection(Vector3 viewDirection, float deltaTime)
        {
            // A near-zero direction has no usable LookRotation, so it is ignored.
            if (viewDirection.sqrMagnitude > Mathf.Epsilon)
            {
                // RotateTowards caps the step at StationaryTurnSpeed times deltaTime degrees, and
                // the 0.5 Lerp applies about half of it. For example, speed 180 at delta 0.02 caps
                // the step at 3.6 degrees and turns about 1.8.
                transform.rotation = Quaternion.Lerp(transform.rotation, 
                    Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(viewDirection, Vector3.up),
                        _configData.StationaryTurnSpeed * deltaTime), 0.5f);
            }
        }

        protected void ApplyTurnRotation(Vector3 viewDirection, float deltaTime)
        {
            // Flattening onto the ground plane limits the turn to yaw.
            viewDirection = Vector3.ProjectOnPlane(viewDirection, Vector3.up);
            TurnToViewDirection(viewDirection, deltaTime);
        }

        /// <summary>
        /// Must run before targeting is enabled, because UpdateTargeting calls the sizeController
        /// stored here.
        /// </summary>
        public void InjectConfig(ConfigService service, SizeController sizeController)
        {
            this.sizeController = sizeController;
            sizeController.Init(service);
            _minPixels = service.GetDesignFloat("PlayerMarkerMinSizePixels", 112);
            _maxPixels = service.GetDesignFloat("PlayerMarkerMaxSizePixels", 222);
        }

        public void InjectSimulationUpdateService(SimulationUpdateService simulationUpdate)
        {
            _simulationUpdate = simulationUpdate;
        }

        public void SetSpeedMultiplier(float speedMultiplier, float speedRunMultiplier, float speedBirdWalkMultiplier)
        {
            Utils.TrySetFloat(_animator, "SpeedMultiplier", speedMultiplier);
            Utils.TrySetFloat(_animator, "SpeedRunMultiplier", speedRunMultiplier);
            Utils.TrySetFloat(_animator, "SpeedBirdWalkMultiplier", speedBirdWalkMultiplier);
        }
    }
}
