/*
 * Holds one combatant's simulation state and connects stored input, a physics core, a visual view,
 * weapons and abilities. PlayerBuilder injects config, physics, bite weapon, abilities and
 * weapons, and attaches the view later. Once Start registers the player with the update service,
 * DoUpdate masks the stored input by status effects before abilities, physics and weapons read it.
 * SaveState and ApplyState copy body, weapon and ability state out and in, and the first
 * ApplyState also wires ids and collision layers into child targeters. Sound requests from the
 * view are buffered and flushed once per update or on teardown.
 */
using System;
using FullMetalMonsters.Configs;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Sounds;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Гравець (клас, що відповідає за стан та механіки гравця) .
    /// </summary>
    [RequireComponent(typeof(CapsuleCollider))]
    [RequireComponent(typeof(Rigidbody))]
    public class Player : MonoBehaviour, ICameraTarget, ITeamMember, IUpdatable, IAimTarget, ISoundConsumer
    {
        [Inject] private SimulationUpdateService _simulationUpdate; //сервіс оновлення логіки    
        [Inject] private GameState _state;
        [Inject] private MatchSettings _matchSettings;
        [Inject] private ConfigService _configService;
        [Inject] private IResourceFactory _resourceFactory;

        /// <summary>
        /// Mutated in place: ApplyInput overwrites it and UpdateStatusEffects masks it, so the
        /// masking lasts until the next ApplyInput.
        /// </summary>
        private readonly InputFrame _currentInput = new InputFrame(); //стан вхідних даних клієнта
        private IPlayerPhysic _playerPhysic; //фізичне ядро гравця
        private IPlayerView _playerView; //відображення гравця
        private DinoInstance _config; //конфігурація гравця

        private Rigidbody _rigidbody;

        private List<IAbility> _abilities = new List<IAbility>();
        
        /// <summary>
        /// Stunned only while a status record exists with positive stun time;
        /// IsAvailableForTargeting below likewise needs a record, with zero stealth.
        /// </summary>
        public bool IsStunned => _hpRecord != null && _hpRecord.StunDuration > 0;
        /// <summary>
        /// Offset from the transform to the damage collider's bounds centre, captured on the first
        /// ApplyState; AimPoint adds it, so it stays zero until then.
        /// </summary>
        private Vector3 _aimPointShift;

        public HPRecord HpData => _hpRecord;

        private bool _initialState = true; //перший ApplyState
        /// <summary>
        /// Step limit for position corrections in ApplyState; see the worked case there.
        /// </summary>
        private float _posApplyPerFrame = 0.25f;
        private float _angleApplyPerFrame = 5f;

        private Vector3 _prevPlayerPosition = Vector3.zero;
        private Vector3 _playerVelocity = Vector3.zero;

        private HPRecord _hpRecord = new HPRecord();

        private bool _isEnemy;

        private IPromise _loadingPromise; //проміс завантаження моделей гравця

        public IPromise LoadingPromise
        {
            get { return _loadingPromise; }
            // The stored promise is the given one plus a continuation: once it resolves the player
            // is marked loaded, its renderers are turned back on and the field is cleared, so the
            // getter returns null after loading.
            set { _loadingPromise = value.Then(() =>
                {
                    IsLoaded = true;
                    Utils.SwitchRenderers(this, true);
                    _loadingPromise = null;
                });
            }
        } //проміс відображення   

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Ідентифікатор групи, до якої належить гравець
        /// </summary>
        public byte TeamId { get; set; }

        /// <summary>
        /// Ідентифікатор гравця в ігровій сесії
        /// </summary>
        public byte InstanceId { get; set; }

        /// <summary>
        /// Чи доступна ціль для наведення ворогом
        /// </summary>
        public bool IsAvailableForTargeting => _hpRecord != null && _hpRecord.StealthDuration == 0;

        public byte PlayerId { get; set; }

        public List<IAbility> Abilities => _abilities;

        /// <summary>
        /// Фабрика для створення гравців.
        /// </summary>
        public class Factory : PlaceholderFactory<string, Player>
        {
            private readonly DiContainer _container;

            public Factory(DiContainer container)
            {
                _container = container;
            }

            /// <summary>
            /// Instantiates the prefab at Resources path id through the container, so the new
            /// Player's [Inject] fields are filled.
            /// </summary>
            public override Player Create(string id)
            {
                return _container.InstantiatePrefabResourceForComponent<Player>(id);
            }
        }

        public DinoInstance GetConfig() => _config;
        public Transform WeaponPlatformSyncTarget => transform;

        public IPlayerPhysic Physic => _playerPhysic;

        public float Height => _config.GetData().Height;

        public Transform AttachTransform => _playerView != null ? _playerView.AttachTransform : transform;
        public Vector3 Displace => _playerView?.Displace ?? Vector3.zero;

        public Vector3 AimPoint => transform.position + _aimPointShift;
        public Vector3 Velocity => _rigidbody.velocity;

        public bool IsEnemy => _isEnemy;

        /// <summary>
        /// Pending sound requests per flush: repeated pushes of one event collapse to one, and a
        /// later value for the same name replaces the earlier one.
        /// </summary>
        private readonly HashSet<string> _soundEvents = new HashSet<string>();
        private readonly Dictionary<string, float> _soundValues = new Dictionary<string, float>();

        /// <summary>
        /// Only stores the sample; nothing acts on it until DoUpdate.
        /// </summary>
        public void ApplyInput(Vector3 move, Vector3 viewDirection, InputData.ButtonsEnum buttons, List<AbilityInputData> abilitiesData, bool isStrafe)
        {
            _currentInput.Move = move;
            _currentInput.ViewDirection = viewDirection;
            _currentInput.Buttons = buttons;
            _currentInput.IsStrafe = isStrafe;
            _currentInput.AbilitiesInput = abilitiesData;
        }

        public void ApplyWeapons(InputData.ButtonsEnum weaponsType, bool isShooting)
        {
            Weapons.SetShoot(weaponsType, isShooting);
        }

        public void AimAtTarget(Player target, Vector3 position, bool isTargetAimed)
        {
            Weapons.AimAt(target, position, isTargetAimed);
        }

        /// <summary>
        /// Replaces the record reference; durations are read from it on each update.
        /// </summary>
        public void ApplyStatusEffects(HPRecord hp)
        {
            _hpRecord = hp;    
        }

        /// <summary>
        /// Збереження стана гравця в змінну state (для відправки на сервер
        /// або на повторну симуляцію).
        /// </summary>
        /// <param name="state">Змінна для збереження стану.</param>
        public void SaveState(PlayerState state)
        {
            state.Position = _rigidbody.position;
            state.Velocity = _rigidbody.velocity;
            state.RotationY = _rigidbody.rotation.eulerAngles.y;
            Weapons.SaveState(state);
            // One ability state per ability, index for index, so state.AbilityStates must hold at
            // least as many entries as _abilities.
            for (var i = 0; i < _abilities.Count; i++)
            {
                _abilities[i].SaveState(state.AbilityStates[i]);    
            }
        }


        /// <summary>
        /// Застосування стану гравця з змінної state (через отримані дані від сервера або
        /// під час повторної симуляції).
        /// </summary>
        /// <param name="state">Змінна зі станом.</param>
        /// <param name="initial">Перший виклик ApplyState (коли гравець з'являється на карті)</param>
        public void ApplyState(PlayerState state, bool initial = false, bool applyPosition = true)
        {
            // The setup branch runs only on the very first call, whatever initial says; initial is
            // only passed on to the abilities. It reads _isEnemy for layers, so InjectIds must
            // come first.
            if (_initialState)
            {
                InstanceId = state.InstanceId;
                PlayerId = state.PlayerId;
                TeamId = state.TeamId;

                // Includes inactive children. Shields get only the owner id and a shield layer;
                // other targeters get the ids, and damage receivers also get all four damage
                // types, the aim offset and a damage layer.
                foreach (var t in GetComponentsInChildren<PlayerTargeter>(true))
                {
                    t.OwnerInstanceId = InstanceId;
                    if (!(t is Shield))
                    {
                        t.InstanceId = InstanceId;
                        t.TeamId = TeamId;
                        if (t is DamageReceiver receiver)
                        {
                            receiver.DamageReceiveMask = DamageType.Kinetic | DamageType.Energy | DamageType.Rocket | DamageType.Bite;
                            _aimPointShift = receiver.GetComponent<Collider>().bounds.center - transform.position;
                            receiver.gameObject.layer = _isEnemy ? LayerMask.NameToLayer("EnemyDamage") : LayerMask.NameToLayer("AllyDamage");
                        }
                    }
                    else
                    {
                        t.gameObject.layer = _isEnemy ? LayerMask.NameToLayer("EnemyShield") : LayerMask.NameToLayer("AllyShield");
                    }
                }
                // The first state is applied exactly, with no limiting.
                _rigidbody.position = state.Position;
                _rigidbody.velocity = state.Velocity;
                _rigidbody.rotation = state.Rotation;
                _initialState = false;
            }
            else if (applyPosition)
            {
                // Corrections are limited only in a middle band: with a limit of 0.25, a gap of
                // 0.5 moves 0.25 this call, a gap of 0.1 is applied whole, and a gap of 1.0
                // (squared 1.0, above 0.625) is applied at once.
                var delta = state.Position - _rigidbody.position;
                if (delta.sqrMagnitude > _posApplyPerFrame * _posApplyPerFrame && delta.sqrMagnitude < _posApplyPerFrame * _posApplyPerFrame * 10)
                    delta = delta.normalized * _posApplyPerFrame;
                _rigidbody.position += delta;
                _rigidbody.velocity = state.Velocity;
                _rigidbody.rotation = state.Rotation;
            }

            // Weapons and abilities take the state even when applyPosition is false.
            Weapons.ApplyState(state);
            for (var i = 0; i < _abilities.Count; i++)
            {
                _abilities[i].ApplyState(state.AbilityStates[i], _currentInput, initial);
            }
        }

        private void Awake()
        {
            _rigidbody = GetComponent<Rigidbody>();
            // All three rotation axes are frozen so the physics engine never turns the body;
            // rotation changes only through direct assignment, as in ApplyState.
            _rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY;
        }

        private void Start()
        {
            // Needs _playerPhysic and _config injected beforehand; PlayerBuilder injects both
            // right after creation.
            _simulationUpdate.AddToUpdateQueue(this);

            _playerPhysic.Init(_config, _configService, _matchSettings);

            // Only the first GameLogicConfig is used; its SimulationFreq scales disarm time.
            _gameLogicConfig = _configService.GetAll<GameLogicConfig>()[0];
        }

        private void OnDestroy()
        {
            Dispose();
        }

        private bool _disposed;

        public void Dispose()
        {
            // Returns at once on a second call, since both OnDestroy and outside callers can
            // dispose.
            if (_disposed)
                return;
            
            _disposed = true;

            _simulationUpdate.RemoveFromUpdateQueue(this);
            Weapons?.Dispose();
            Weapons = null;
        }

        public void DoUpdate(float delta)
        {
            // Status effects run first so that stun, root, disarm and silence have masked the
            // input before abilities, physics and weapons read it.
            UpdateStatusEffects(delta);
            _abilities.ForEach(ab=>ab.Update(delta, _currentInput));
            _playerPhysic?.ApplyInput(_currentInput.Move, _currentInput.ViewDirection, _currentInput.IsStrafe);
            // Each weapon group fires while its button bit is set in the masked input.
            ApplyWeapons(InputData.ButtonsEnum.SustainWeapon, FlagsHelper.IsSet(_currentInput.Buttons, InputData.ButtonsEnum.SustainWeapon));
            ApplyWeapons(InputData.ButtonsEnum.BurstWeapon, FlagsHelper.IsSet(_currentInput.Buttons, InputData.ButtonsEnum.BurstWeapon));

            if (_playerView != null)
            {
                _playerView.IsBite = Weapons.BiteWeapon.IsActive;
                // Speed given to the view is velocity magnitude times 3.6, so 10 units per second
                // shows as 36.
                _playerView.MovementSpeed = Velocity.magnitude * 3.6f;
                _playerView.MovementControls = _currentInput.Move;
            }
            ApplySounds();
        }

        private GameLogicConfig _gameLogicConfig;

        private void UpdateStatusEffects(float delta)
        {
            // Without a record no effect applies and the view's durations keep their previous
            // values.
            if (_hpRecord == null)
                return;
            
            if (_playerView != null)
            {
                _playerView.StunDuration = _hpRecord.StunDuration * delta;
                _playerView.StealthDuration = _hpRecord.StealthDuration * delta;
                _playerView.RootDuration = _hpRecord.RootDuration * delta;
                _playerView.SilenceDuration = _hpRecord.SilenceDuration * delta;
                _playerView.ReflectDuration = _hpRecord.ReflectDuration * delta;
            }


            // Stun clears movement and every button.
            if (_hpRecord.StunDuration > 0)
            {
                _currentInput.Move = Vector3.zero;
                _currentInput.Buttons = InputData.ButtonsEnum.None;
            }

            // Root clears movement and only the buttons bound to motion abilities, so other
            // abilities can still fire.
            if (_hpRecord.RootDuration > 0)
            {
                _currentInput.Move = Vector3.zero;
                foreach (var a in _abilities)
                {
                    if (a.GetConfig().IsMotionAbility)
                        _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, a.ControlButton, false);
                }
            }

            if (_hpRecord.DisarmDuration > 0)
            {
                _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, InputData.ButtonsEnum.SustainWeapon, false);
                _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, InputData.ButtonsEnum.BurstWeapon, false);

                // Each equipment slot gets the disarm time divided by the simulation frequency,
                // e.g. 60 at a frequency of 30 gives 2.
                Weapons.EquipmentSlots.ForEach(wep =>
                {
                    wep.SetDisarmDuration(_hpRecord.DisarmDuration / _gameLogicConfig.SimulationFreq);
                });
            }

            if (_hpRecord.SilenceDuration > 0)
            {
                // Silence clears the three ability buttons but leaves weapons and movement.
                _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, InputData.ButtonsEnum.Ability1, false);
                _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, InputData.ButtonsEnum.Ability2, false);
                _currentInput.Buttons = FlagsHelper.Set(_currentInput.Buttons, InputData.ButtonsEnum.Ability3, false);
            }
        }

        public int UpdateQueue => 0;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

        public IPlayerView DetatchView()
        {
            // Abilities are released and pending sounds flushed while the view is still attached,
            // since sounds play through it.
            ClearAbilities();
            ApplySounds();
            var view = _playerView;
            _playerView = null;
            // The cast uses Unity's null check, so a missing or destroyed view is not reparented;
            // otherwise it leaves this transform and keeps its world pose.
            if (view as MonoBehaviour != null)
                view.Root.SetParent(null, true);
            // The physics core drops its view reference too; the caller now owns the returned
            // view.
            _playerPhysic?.InjectView(null);
            return view;
        }

        public PlayerWeapons Weapons { get; set; } = new PlayerWeapons();

        public void InjectView(IPlayerView view)
        {
            // Requires _config and _playerPhysic already injected. The view sits at the player's
            // origin, and as sound consumer it routes events into this player's buffers.
            _playerView = view;
            _playerView.Root.SetParent(transform, false);
            _playerView.Root.localPosition = Vector3.zero;
            _playerView.Root.localRotation = Quaternion.identity;
            _playerView.HasFlying = _config.GetData().MovementType == DinoMovementType.Flying;
            _playerPhysic.InjectView(_playerView);
            _playerView.SoundConsumer = this;
            var cdata = _config.GetData();
            _playerView.SetSpeedMultiplier(cdata.AnimationSpeedMultiplier, cdata.AnimationSpeedRunMultiplier, cdata.AnimationBirdWalkMultiplier);
        }

        public void InjectConfig(DinoInstance config)
        {
            _config = config;
        }

        public void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
        {
            PlayerId = playerId;
            InstanceId = instanceId;
            TeamId = teamId;
            _isEnemy = isEnemy;
            // Targeting is switched on in the physics core only for enemies.
            _playerPhysic.TargetingEnabled = isEnemy;
            Weapons.InjectIds(playerId, instanceId, teamId, isEnemy);
            Abilities.ForEach(a=>a.InjectIds(playerId, instanceId, teamId, isEnemy));
        }

        public void InjectBiteWeapon(BiteWeapon biteWeapon)
        {
            Weapons.InjectBiteWeapon(biteWeapon, this);
        }

        public void InjectFullEquipmentList(List<Weapon> weapons)
        {
            Weapons.InjectWeapons(weapons, _config.GetData(), this);
            // Weapons are attached here or in InjectPhysic, whichever runs second, because
            // TryAttachWeapons needs both.
            TryAttachWeapons();
        }

        public void InjectPhysic(IPlayerPhysic physic)
        {
            // Re-injecting the same core does nothing, so slots are not equipped twice and
            // multipliers are not reapplied.
            if (_playerPhysic == physic)
                return;
            _playerPhysic = physic;
            TryAttachWeapons();
            var cdata = _config.GetData();
            _playerPhysic.SetSpeedMultiplier(cdata.AnimationSpeedMultiplier, cdata.AnimationSpeedRunMultiplier, cdata.AnimationBirdWalkMultiplier);
        }

        private void OnDisable()
        {
            // Disabling releases abilities and flushes sounds, so a disabled player holds no live
            // ability.
            ClearAbilities();
            ApplySounds();
        }

        public void ClearAbilities()
        {
            // Afterwards the ability loops in SaveState and ApplyState run zero times.
            _abilities?.ForEach(u=>u.Release());
            _abilities?.Clear();
        }

        public void InjectAbilities(List<AbilityConfigData> abilities)
        {
            // Abilities are appended in list order. The second loop depends on that: index a in
            // abilities must be the same ability in _abilities, which holds when _abilities starts
            // empty.
            foreach (var a in abilities)
            {
                var ability = AbilityCreator.CreateAbilityById(a.AbilityType, a);
                _abilities.Add(ability);
                ability.InjectData(a, this, _state, _resourceFactory);
            }

            var index = 0;

            var config = _config.GetData();
            // Buttons follow the order of the config's ability ids and count only HUD-visible
            // cooldown abilities. If ids X, Y, Z are listed and Y is hidden, X gets Ability1 and Z
            // gets Ability2; ids missing from the data are skipped.
            for (var i = 0; i < config.Abilities.Count; i++)
            {
                var id = config.Abilities[i];
                var a = abilities.FindIndex(u => u.Id == id);
                if (a < 0)
                    continue;
                var c = abilities[a];
                if (c.VisibleInHud && AbilityCreator.CreateStateById(c.AbilityType) is CooldownedAbility)
                {
                    _abilities[a].ControlButton = GetControl(index);
                    index++;
                }
            }
        }

        /// <summary>
        /// Only three ability buttons exist; a fourth qualifying ability makes this throw.
        /// </summary>
        private InputData.ButtonsEnum GetControl(int index)
        {
            switch (index)
            {
                case 0:
                    return InputData.ButtonsEnum.Ability1;
                case 1:
                    return InputData.ButtonsEnum.Ability2;
                case 2:
                    return InputData.ButtonsEnum.Ability3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(index));
            }
        }

        public Transform GetAbilityDummy(AbilityState.AbilitiesMask ability)
        {
            // Falls back to the player's own transform while no view is attached.
            return _playerView == null ? transform : _playerView.GetAbilityDummy(ability);
        }

        private void TryAttachWeapons()
        {
            // Needs both the physics core and the equipment list. Null slots are skipped but keep
            // their index, so slot i maps to EquipSlot i.
            if (_playerPhysic == null || Weapons.EquipmentSlots == null)
                return;
            
            for (var i = 0; i < Weapons.EquipmentSlots.Count; i++)
            {
                if (Weapons.EquipmentSlots[i] != null)
                    _playerPhysic.EquipSlot(i, Weapons.EquipmentSlots[i].Model);
            }
        }

        public void SetHangarState(bool inHangar)
        {
            // Forwards the flag to whichever of physics core and view is present.
            if (_playerPhysic != null)
                _playerPhysic.InHangar = inHangar;
            if (_playerView != null)
                _playerView.InHangar = inHangar;
        }

        public void SafeDestroy()
        {
            // Pending sounds are flushed and the object hidden at once. If loading is still
            // running, destruction waits until the loading chain completes.
            ApplySounds();
            gameObject.SetActive(false);
            if (!IsLoaded)
                _loadingPromise = _loadingPromise.Then(() =>
                {
                    Debug.Log($"Player destroyed {PlayerId}");
                    Destroy(gameObject);
                });
            else
            {
                Debug.Log($"Player destroyed {PlayerId}");
                Destroy(gameObject);
            }
        }

        public void PushSoundEvent(string eventName)
        {
            // Null or empty names are ignored.
            if (string.IsNullOrEmpty(eventName))
                return;
            _soundEvents.Add(eventName);
        }

        public void SetSoundValue(string eventName, float value)
        {
            if (string.IsNullOrEmpty(eventName))
                return;
            _soundValues[eventName] = value;
        }

        private void ApplySounds()
        {
            // Pending requests go to the SoundPlayer on the view's GameObject. The buffers are
            // cleared even without a view, so requests never carry into the next flush.
            var viewComp = _playerView as Component;
            if (viewComp != null)
            {
                var player = viewComp.GetComponent<SoundPlayer>();
                if (player != null)
                {
                    foreach (var sound in _soundEvents)
                    {
                        player.SetSoundEvent(sound);
                    }
                    foreach (var keyValuePair in _soundValues)
                    {
                        player.SetFloat(keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            _soundEvents.Clear();
            _soundValues.Clear();
        }

        public void OnDamageReceived(DamageInstance damageInstance)
        {
            // Damage is only forwarded to each ability here.
            _abilities.ForEach(ab=>ab.OnDamageReceived(damageInstance));
        }
    }
}
