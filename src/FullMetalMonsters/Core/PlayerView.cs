/*
 * Drives a character's Animator, sounds and status-effect visuals from state that other code
 * writes into its properties. Movement code sets values such as ForwardAmount, TurnAmount and
 * IsGrounded. Each LateUpdate first pushes the sound parameters, then copies those values into
 * animator parameters, then runs StatusEffectFx, which starts or stops a visual or a transparency
 * switch when a status duration crosses zero. Awake fills the effect-handle table and the
 * ability-anchor map that StatusEffectFx and GetAbilityDummy read. Sound names come from SetSounds
 * and go to SoundConsumer, or to the required SoundPlayer when there is no consumer. The nested
 * Factory loads a prefab by id and instantiates it through the dependency container.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Configs;
using FullMetalMonsters.FX;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Sounds;
using RSG;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.Core
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(SoundPlayer))]
    public class PlayerView : MonoBehaviour, IPlayerView
    {
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private float _runCycleLegOffset = 0.2f;
        [SerializeField]
        private float _moveSpeedMultiplier = 1.0f;

        [SerializeField]
        private Transform _attachCameraTransform;

        [SerializeField]
        private List<Transform> _slots = new List<Transform>();

        [SerializeField]
        private Transform _riderDummy;

        /// <summary>
        /// If this is left unassigned, Awake points it, and the legs dummy, at the rider dummy; the
        /// legs dummy anchors the root visual.
        /// </summary>
        [SerializeField]
        private Transform _dinoHeadDummy;

        [SerializeField]
        private Transform _dinoLegsDummy;

        [SerializeField]
        private List<Collider> _damageColliders = new List<Collider>();

        [SerializeField]
        private float _height = 1.0f;

        [SerializeField]
        private StatusEffectsFx _statusEffectsFx;

        /// <summary>
        /// One parameter object is shared by every Play and UpdateParams call, so TimeToLive and
        /// TransformToAttach are set right before each call. After PlayFx its Id is read and kept
        /// in _fxIds as the handle for Stop.
        /// </summary>
        private VisualEffectParams _visualEffectParams = new VisualEffectParams();

        private const float KHalf = 0.5f;

        /// <summary>
        /// Multiplied by the gap between the current and target values in UpdateFloatValue to give
        /// the damping time.
        /// </summary>
        private float _animBlend = 0.2f;

        /// <summary>
        /// Each duration is written from outside and counts as active while it is above zero. The
        /// paired flag records whether the visual has been started, so StatusEffectFx acts only
        /// when the active state changes.
        /// </summary>
        private float _stunDuration = 0.0f;
        private bool _isStunFxPlaying = false;

        private float _rootDuration = 0.0f;
        private bool _isRootFxPlaying = false;

        private float _silenceDuration = 0.0f;
        private bool _isSilenceFxPlaying = false;

        private float _reflectDuration = 0.0f;
        private bool _isReflectFxPlaying = false;

        private float _stealthDuration = 0.0f;
        private bool _isStealthFxPlaying = false;

        private bool _isDead;

        /// <summary>
        /// Holds the handle of each running status visual. Awake seeds one entry per StatusEffect
        /// value, so the indexer lookups in StatusEffectFx always find a key.
        /// </summary>
        private Dictionary<StatusEffect, uint> _fxIds = new Dictionary<StatusEffect, uint>();

        public int AbilityCode { get; set; }

        /// <summary>
        /// Ability-anchor transforms keyed by mask, built from child names in Awake.
        /// </summary>
        private Dictionary<AbilityState.AbilitiesMask, Transform> _ability = new Dictionary<AbilityState.AbilitiesMask, Transform>();

        public List<Transform> Slots
        {
            get { return _slots; }
        }

        public Transform RiderSlot
        {
            get { return _riderDummy; }
        }

        public Transform AttachTransform
        {
            get { return transform; }
        }

        /// <summary>
        /// Gives the camera attach point in this object's local space, or zero when no attach
        /// transform is set.
        /// </summary>
        public Vector3 Displace
        {
            get
            {
                if (_attachCameraTransform != null)
                {
                    return transform.InverseTransformPoint(_attachCameraTransform.position);
                }
                return Vector3.zero;
            }
        }

        public float StunDuration
        {
            set
            {
                // Only an increase of more than 0.1 while the stun visual is playing pushes a new
                // TimeToLive to the running effect. Smaller changes and decreases just store the
                // value, and the visual is stopped in StatusEffectFx once the value is no longer
                // above zero.
                if (value > _stunDuration + 0.1f && _isStunFxPlaying)
                {
                    _visualEffectParams.TimeToLive = _stunDuration;
                    _statusEffectsFx.StunVisualEffect?.UpdateParams(_visualEffectParams);
                }
                _stunDuration = value;
            }
        }

        public bool IsStunned { get { return _stunDuration > 0.0f; } }

        public float RootDuration
        {
            set
            {
                // Same refresh rule as StunDuration, applied to the root visual.
                if (value > _rootDuration + 0.1f && _isRootFxPlaying)
                {
                    _visualEffectParams.TimeToLive = _rootDuration;
                    _statusEffectsFx.RootVisualEffect?.UpdateParams(_visualEffectParams);
                }
                _rootDuration = value;
            }
        }

        public bool IsRooted { get { return _rootDuration > 0.0f; } }

        public float SilenceDuration
        {
            set
            {
                // Same refresh rule as StunDuration, applied to the silence visual.
                if (value > _silenceDuration + 0.1f && _isSilenceFxPlaying)
                {
                    _visualEffectParams.TimeToLive = _silenceDuration;
                    _statusEffectsFx.SilenceVisualEffect?.UpdateParams(_visualEffectParams);
                }
                _silenceDuration = value;
            }
        }

        public bool IsSilenced { get { return _silenceDuration > 0.0f; } }

        public float ReflectDuration
        {
            set
            {
                // Same refresh rule as StunDuration, applied to the reflect visual.
                if (value > _reflectDuration + 0.1f && _isReflectFxPlaying)
                {
                    _visualEffectParams.TimeToLive = _reflectDuration;
                    _statusEffectsFx.ReflectVisualEffect?.UpdateParams(_visualEffectParams);
                }
                _reflectDuration = value;
            }
        }

        public bool IsReflecting { get { return _reflectDuration > 0.0f; } }

        public float StealthDuration
        {
            // Unlike the other durations, stealth has no running effect to refresh, so only the
            // value is stored.
            set { _stealthDuration = value; }
        }
        public bool IsStealth { get { return _stealthDuration > 0.0f; } }


        public bool IsStrafing { get; set; }
        public bool IsFlying { get; set; }
        public bool HasFlying { get; set; }

        /// <summary>
        /// Sent to the animator's Height parameter on each LateUpdate.
        /// </summary>
        public float DistanceToGround { get; set; }

        public float StrafeAmount { get; set; }
        public float ForwardAmount { get; set; }
        public float TurnAmount { get; set; }

        public bool IsGrounded { get; set; }
        public bool InHangar { get; set; }

        public float Jump { get; set; }
        public bool IsBite { get; set; }

        public bool IsDead
        {
            get { return _isDead; }
            // Writes the animator bool at once instead of waiting for LateUpdate.
            set
            {
                _isDead = value;
                _animator.SetBool("IsDead", _isDead);
            }
        }

        public Transform Root
        {
            get { return transform; }
        }

        /// <summary>
        /// Returns the serialized list itself, so a caller that changes it changes this view's
        /// collider set.
        /// </summary>
        public List<Collider> GetDamageColliders()
        {
            return _damageColliders;
        }

        public float GetHeight()
        {
            return _height;
        }

        private void Awake()
        {
            foreach(StatusEffect value in Enum.GetValues(typeof(StatusEffect)))
            {
                // Zero is only a placeholder until a visual is started and its Id is recorded.
                _fxIds.Add(value, 0);
            }

            // A child named AbilityDummy_<name> splits into two parts, and if <name> parses as an
            // AbilitiesMask the child becomes the anchor for that ability. Names with more or
            // fewer underscores, or an unknown <name>, are skipped. Two children with the same
            // mask make Add throw.
            foreach (Transform t in transform.FindChildByContainment("AbilityDummy"))
            {
                var splitName = t.name.Split('_');
                AbilityState.AbilitiesMask mask;
                if (splitName.Length == 2 && Enum.TryParse(splitName[1], out mask))
                {
                    _ability.Add(mask, t);
                }
            }

            if (_dinoHeadDummy == null)
            {
                _dinoHeadDummy = _riderDummy;
            }

            if (_dinoLegsDummy == null)
            {
                _dinoLegsDummy = _riderDummy;
            }
        }

        private void Start()
        {
            // Replaces the serialized Animator with the component on this object; the IsDead
            // setter then resets the animator's IsDead bool.
            _animator = GetComponent<Animator>();
            _animator.speed = _moveSpeedMultiplier;
            IsDead = false;
        }

        /// <summary>
        /// The damping time grows with the distance to the target. Going from 0 to a target of 1
        /// with _animBlend at 0.2 gives 0.2 seconds, while a gap of 0.1 gives 0.02, so small
        /// corrections settle almost at once.
        /// </summary>
        private void UpdateFloatValue(string name, float targetValue)
        {
            var currentValue = _animator.GetFloat(name);
            var diff = (Mathf.Abs(targetValue - currentValue)) * _animBlend;

            _animator.SetFloat(name, targetValue, diff, Time.deltaTime);
        }

        private void LateUpdate()
        {
            UpdateSoundParameters();

            UpdateFloatValue("Forward", ForwardAmount);
            UpdateFloatValue("Strafe", StrafeAmount);
            UpdateFloatValue("Turn", TurnAmount);
            _animator.SetFloat("Height", DistanceToGround);
            _animator.SetBool("OnGround", IsGrounded);
            _animator.SetBool("IsStrafing", IsStrafing);
            _animator.SetInteger("Ability", AbilityCode);
            _animator.SetBool("IsBite", IsBite);

            if (HasFlying)
            {
                _animator.SetBool("IsFlying", IsFlying);
            }
            _animator.SetFloat("Jump", Jump);
            // Mathf.Repeat wraps the phase into the range 0 to 1. The first half gives +1 and the
            // second half gives -1, and the result is scaled by ForwardAmount. Example: a
            // normalized time of 1.35 plus the 0.2 offset is 1.55, which wraps to 0.55, so with
            // ForwardAmount at 0.8 the result is -0.8.
            var legMult = (Mathf.Repeat(_animator.GetCurrentAnimatorStateInfo(0).normalizedTime + _runCycleLegOffset, 1) < KHalf ? 1 : -1) * ForwardAmount;
            // JumpLeg is only updated on the ground, so in the air it keeps the value from the
            // last grounded frame.
            if (IsGrounded)
            {
                _animator.SetFloat("JumpLeg", legMult);
            }

            _animator.SetBool("InHangar", InHangar);

            StatusEffectFx();
        }

        /// <summary>
        /// Every status follows the same pattern. On the first frame it is active, the effect is
        /// attached to an anchor and played for the remaining duration. On the first frame it is
        /// inactive, the effect is stopped through its stored handle. Stun and silence attach to
        /// the rider dummy, root to the legs dummy, and reflect to this transform.
        /// </summary>
        public void StatusEffectFx()
        {
            _animator.SetBool("IsStun", IsStunned);

            if(IsStunned)
            {
                if (!_isStunFxPlaying)
                {
                    _visualEffectParams.TransformToAttach = _riderDummy;
                    // If the effect asset is null, PlayFx does nothing but the flag is still set,
                    // so no new attempt is made until the status ends.
                    PlayFx(_stunDuration, _statusEffectsFx.StunVisualEffect);
                    _fxIds[StatusEffect.Stun] = _visualEffectParams.Id;
                    _isStunFxPlaying = true;
                }
            }
            else 
            {
                if (_isStunFxPlaying)
                {
                    _statusEffectsFx.StunVisualEffect?.Stop(_fxIds[StatusEffect.Stun]);
                    _isStunFxPlaying = false;
                }
            }

            if (IsRooted)
            {
                if (!_isRootFxPlaying)
                {
                    _visualEffectParams.TransformToAttach = _dinoLegsDummy;
                    PlayFx(_rootDuration, _statusEffectsFx.RootVisualEffect);
                    _fxIds[StatusEffect.Root] = _visualEffectParams.Id;
                    _isRootFxPlaying = true;
                }
            }
            else 
            {
                if (_isRootFxPlaying)
                {
                    _statusEffectsFx.RootVisualEffect?.Stop(_fxIds[StatusEffect.Root]);
                    _isRootFxPlaying = false;
                }
            }

            if(IsSilenced)
            {
                if (!_isSilenceFxPlaying)
                {
                    _visualEffectParams.TransformToAttach = _riderDummy;
                    PlayFx(_silenceDuration, _statusEffectsFx.SilenceVisualEffect);
                    _fxIds[StatusEffect.Silence] = _visualEffectParams.Id;
                    _isSilenceFxPlaying = true;
                }
            }
            else 
            {
                if (_isSilenceFxPlaying)
                {
                    _statusEffectsFx.SilenceVisualEffect?.Stop(_fxIds[StatusEffect.Silence]);
                    _isSilenceFxPlaying = false;
                }
            }

            if(IsReflecting)
            {
                if (!_isReflectFxPlaying)
                {
                    _visualEffectParams.TransformToAttach = transform;
                    PlayFx(_reflectDuration, _statusEffectsFx.ReflectVisualEffect);
                    _fxIds[StatusEffect.Reflect] = _visualEffectParams.Id;
                    _isReflectFxPlaying = true;
                }
            }
            else
            {
                if (_isReflectFxPlaying)
                {
                    _statusEffectsFx.ReflectVisualEffect?.Stop(_fxIds[StatusEffect.Reflect]);
                    _isReflectFxPlaying = false;
                }
            }

            if (IsStealth)
            {
                if (!_isStealthFxPlaying)
                {
                    _isStealthFxPlaying = true;
                    // Every renderer under the parent object is switched, not only this object's
                    // children. Reading material gives each renderer its own material instance, so
                    // these changes do not touch the shared assets.
                    var rend = transform.parent.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in rend)
                    {
                        var mat = r.material;

                        // These values set the material up for alpha blending: source alpha over
                        // one minus source alpha, no depth writes, and the transparent render
                        // queue 3000.
                        mat.SetFloat("_Mode", 2);
                        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                        mat.SetInt("_ZWrite", 0);
                        mat.renderQueue = 3000;
                    }
                }
            }
            else
            {
                if (_isStealthFxPlaying)
                {
                    _isStealthFxPlaying = false;
                    var rend = transform.parent.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in rend)
                    {
                        var mat = r.material;

                        // Restores opaque blending and depth writes; a render queue of -1 makes
                        // the material use its shader's queue again.
                        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                        mat.SetInt("_ZWrite", 1);
                        mat.renderQueue = -1;
                    }
                    _isStealthFxPlaying = false;
                }
            }
        }

        public Transform AttachCameraTransform
        {
            get { return _attachCameraTransform; }
            set { _attachCameraTransform = value; }
        }

        public Animator Animator
        {
            get
            {
                return _animator;
            }
            set
            {
                _animator = value;
            }
        }

        /// <summary>
        /// Returns without playing when the effect is null.
        /// </summary>
        private void PlayFx(float timeDuration, ComplexVisualEffect effect)
        {
            if (effect == null)
            {
                return;
            }
            _visualEffectParams.TimeToLive = timeDuration;
            effect.Play(_visualEffectParams);
        }

        private string _footstep;
        private string _flystep;
        private string _deathSound;

        /// <summary>
        /// Each call with a non-empty bank list adds another SoundBankHolder component to this
        /// object.
        /// </summary>
        public void SetSounds(DinoConfigData dinoConfigData)
        {
            _footstep = dinoConfigData.FootstepSound;
            _flystep = dinoConfigData.FlystepSound;
            _deathSound = dinoConfigData.DeathSound;

            var banks = dinoConfigData.SoundBanks;
            if (banks == null || banks.Count == 0)
            {
                return;
            }

            var holder = gameObject.AddComponent<SoundBankHolder>();
            foreach (var p in banks)
            {
                holder.Hold(p);
            }
        }

        void BiteDamage()
        {
        }

        /// <summary>
        /// Plays a step only while turn, forward or strafe exceeds 0.001 in magnitude, and picks
        /// the fly sound when IsFlying is set.
        /// </summary>
        void Footstep()
        {
            if (Mathf.Abs(TurnAmount) > 0.001f || Mathf.Abs(ForwardAmount) > 0.001f || Mathf.Abs(StrafeAmount) > 0.001f)
            {
                if (!string.IsNullOrEmpty(_footstep))
                {
                    PlaySound(IsFlying ? _flystep : _footstep);
                }
            }
        }

        void DinoDeath()
        {
            if (!string.IsNullOrEmpty(_deathSound))
            {
                PlaySound(_deathSound);
            }
        }

        public ISoundConsumer SoundConsumer { get; set; }

        public void SetSpeedMultiplier(float speedMultiplier, float speedRunMultiplier, float speedBirdWalkMultiplier)
        {
            _animator.TrySetFloat("SpeedMultiplier", speedMultiplier);
            _animator.TrySetFloat("SpeedRunMultiplier", speedRunMultiplier);
            _animator.TrySetFloat("SpeedBirdWalkMultiplier", speedBirdWalkMultiplier);
        }

        /// <summary>
        /// Casting to Component makes the null check use Unity's equality, so a destroyed consumer
        /// also falls back to the SoundPlayer.
        /// </summary>
        public void PlaySound(string soundEventName)
        {
            if ((Component)SoundConsumer != null)
            {
                SoundConsumer.PushSoundEvent(soundEventName);
            }
            else
            {
                GetComponent<SoundPlayer>()?.SetSoundEvent(soundEventName);
            }
        }

        private void SetSoundFloat(string sound, float value)
        {
            if (SoundConsumer != null)
            {
                SoundConsumer.SetSoundValue(sound, value);
            }
        }

        /// <summary>
        /// Abilities without an anchor child use this object's own transform.
        /// </summary>
        public Transform GetAbilityDummy(AbilityState.AbilitiesMask ability)
        {
            if (_ability.ContainsKey(ability))
            {
                return _ability[ability];
            }
            else
            {
                return transform;
            }
        }

        public float MovementSpeed { get; set; }

        public Vector3 MovementControls { get; set; }

        /// <summary>
        /// Loads the prefab asset by id, then instantiates it through the container so the new view
        /// receives injection. A load failure is passed on as a rejected promise.
        /// </summary>
        public class Factory : PlaceholderFactory<string, IPromise<PlayerView>>
        {
            private readonly DiContainer _container;
            private IResourceFactory _resourceFactory;

            public Factory(DiContainer cont, IResourceFactory resourceFactory)
            {
                _container = cont;
                _resourceFactory = resourceFactory;
            }

            public IPromise<PlayerView> Create(string id)
            {
                return _resourceFactory.Load<GameObject>(id).Then(asset =>
                {
                    return Promise<PlayerView>.Resolved(_container.InstantiatePrefabForComponent<PlayerView>(asset));
                },
                        exception =>
                        {
                            return Promise<PlayerView>.Rejected(exception);
                        }
                    );
            }
        }

        private void UpdateSoundParameters()
        {
            // The control vector is reduced to its length, so only how strongly the movement input
            // is held is reported.
            SetSoundFloat("movement_speed", MovementSpeed);
            SetSoundFloat("is_move_controller_pressed", MovementControls.magnitude);
        }
    }
}
