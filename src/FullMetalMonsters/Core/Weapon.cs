/*
 * Models a turret weapon that fires projectiles on simulation updates. The factory builds a weapon
 * or a rocket weapon from its config type and applies the config. This creates the shooting timer
 * and the config-driven damage data. Inject then sets team and damage masks, registers the weapon
 * for updates and seeds the shot randomizer. InjectPhysic and InjectView attach the physical
 * model, an optional aimer and the visuals, and must come in that order, since InjectView reads
 * Model. On each update the timer reports the shots due in that frame, and each due shot is
 * spawned unless range, target or activity rules lock firing. Sounds go through an optional
 * consumer.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class Weapon : IWeapon, IUpdatable
    {
        [Inject] private SimulationUpdateService _updateService;
        [Inject]
        protected ProjectileManager _projectileManager;
        [Inject]
        private GameState _gameState;
        [Inject]
        private ConfigService _configService;

        protected ShootRandomizer _shootRandomizer;

        private WeaponConfigData _weaponConfigData;
        protected ShootingTimer _shootingTimer;
        private Aimer _aimer;
        private IAimTarget _target;


        private IWeaponView _weaponView;

        private const string _reloadingSoundEventId = "reloading";
        /// <summary>
        /// The target counts as locked only when an aimer exists and reports it as aimed. Weapons
        /// without an aimer are never locked on.
        /// </summary>
        protected bool IsTargetLocked => _aimer != null && _aimer.IsTargetAimed;

        /// <summary>
        /// With an aimer, the aimer's current target wins. Otherwise the last target passed to
        /// AimAt is used.
        /// </summary>
        protected IAimTarget CurrentTarget => _aimer != null ? _aimer.AimingTarget : _target;


        public bool IsActive { get; set; }
        public ShootingTimer ShootingTimer => _shootingTimer;
        public bool IsTargetInRange {
            get
            {
                if (!IsAiming || _aimer == null)
                {
                    return false;
                }
                // A weapon without an aimer has no aim point, so it never reports in range.
                float distanceToTarget = (_aimer.Target - Model.Root.position).sqrMagnitude;
                // Squared distances avoid a square root. For example, with MinRange 5 and MaxRange
                // 20, the squared distance must lie between 25 and 400.
                return distanceToTarget <= MaxRange*MaxRange && distanceToTarget >= MinRange*MinRange;
            }
        }

        public void AimAt(IAimTarget target, Vector3 position, bool isTargetAimed)
        {
            // The target is kept even without an aimer, so CurrentTarget can still see it.
            _target = target;
            if (_aimer == null)
            {
                return;
            }
            if (IsAiming)
            {
                _aimer.AimingTarget = _target;
                _aimer.Target = position;
                _aimer.IsTargetAimed = isTargetAimed;
            }
            else
            {
                _aimer.AimingTarget = null;
                if (Model != null)
                {
                    // When not aiming, the target is cleared and the aim rests at a point one unit
                    // ahead of and one unit above the tower's grandparent transform.
                    _aimer.Target = Model.Tower.parent.parent.position + Model.Tower.parent.parent.forward + Vector3.up;
                }
            }
        }

        public bool IsShooting { get; set; } = false;


        #region Injection

        /// <summary>
        /// Reads the config's damage layer masks, so ApplyConfig must already have run. Enemy or
        /// ally masks are chosen by isEnemy, and the collision mask matches the damage mask. This
        /// call also registers the weapon for updates and creates the randomizer that DoUpdate
        /// uses.
        /// </summary>
        public virtual void Inject(byte instanceId, byte playerId, byte teamId, byte weaponId, bool isEnemy)
        {
            _damageInfo.Config = _weaponConfigData;
            _damageInfo.TeamId = teamId;
            _damageInfo.SenderInstanceId = instanceId;
            _damageInfo.SenderPlayerId = playerId;
            _damageInfo.DamageMask = isEnemy ? _weaponConfigData.DamageLayerMaskEnemy.value : _weaponConfigData.DamageLayerMaskAlly.value;
            _damageInfo.CollisionMask = _damageInfo.DamageMask;
            _updateService.AddToUpdateQueue(this);
            _shootRandomizer = new ShootRandomizer(instanceId, weaponId);
        }

        #endregion

        #region Shooting and Reloading

        /// <summary>
        /// Falls back to 1 second when no config has been applied yet.
        /// </summary>
        public float Cooldown => _shootingTimer?.Cooldown ?? 1.0f;
        public IWeaponModel Model { get; private set; }
        
        public InputData.ButtonsEnum InputBind
        {
            get
            {
                switch (_weaponConfigData.Archetype)
                {
                    case WeaponArchetype.Sustain:
                        return InputData.ButtonsEnum.SustainWeapon;
                    case WeaponArchetype.Burst:
                        return InputData.ButtonsEnum.BurstWeapon;
                    default:
                        // Only Sustain and Burst archetypes have a button. Any other archetype
                        // throws when the binding is read.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void Reload()
        {
            // The flag is true when the weapon is not firing in effect, meaning it is either not
            // shooting or locked.
            _shootingTimer?.StartReload(!IsShooting || IsShootingLocked());
        }

        protected virtual void ApplyConfig(WeaponConfigData config)
        {
            _weaponConfigData = config;
            var logicsConfig = _configService.GetAny<GameLogicConfig>();
            // This is the length of one simulation tick in seconds, not a frequency. For example,
            // 30 Hz gives about 0.033.
            var baseClockFreq = 1.0f / (logicsConfig.SimulationFreq);
            _shootingTimer = new ShootingTimer(_weaponConfigData, baseClockFreq);
            _shootingTimer.StartReloading += ShootingTimerOnStartReloading;
            _shootingTimer.StopReloading += ShootingTimerOnStopReloading;

            _damageInfo.Config = _weaponConfigData;
            _damageInfo.ProjectileLifetimeMax = (short) _weaponConfigData.ProjectileLifetimeMax;
            _damageInfo.Type = _weaponConfigData.DamageType;
            _damageInfo.HitSounds = new Dictionary<MaterialType, string>
            {
                { MaterialType.Tissue, _weaponConfigData.HitSoundTissueSound },
                { MaterialType.Metal, _weaponConfigData.HitSoundMetalSound }
            };
        }

        /// <summary>
        /// Spawns one projectile from the shooting dummy along a dispersed direction. Its travel
        /// limit is lifetime times speed; for example, a lifetime of 3 and a speed of 50 gives 150.
        /// A Player target's instance id is passed, or -1 for no target, along with an end point
        /// MaxRange ahead. The bool lets an override refuse a shot, and DoUpdate then resets the
        /// shot timer.
        /// </summary>
        protected virtual bool MakeShot(float timeDelta)
        {
            var shootingDummy = Model.ShootingDummy;
            var pos = shootingDummy.position;
            var direction = ComputeShootingDirection(shootingDummy.forward);
            var targetPlayer = CurrentTarget as Player;

            _projectileManager.SpawnProjectile(pos, direction,
                _weaponConfigData.ProjectileSpeed,
                timeDelta,
                _damageInfo.ProjectileLifetimeMax * _weaponConfigData.ProjectileSpeed,
                _damageInfo,
                targetPlayer != null ? (short) targetPlayer.InstanceId : (short) -1,
                pos + (direction.normalized * MaxRange));

            PlayShotEffect(shootingDummy);
            return true;
        }

        protected Vector3 ComputeShootingDirection(Vector3 initialDirection)
        {
            var randomDirectionOffset = _shootRandomizer.GetDirectionDispersion(_weaponConfigData.Dispersion, _weaponConfigData.UseNormalDispersion);
            // The dispersion comes back as Euler angles and rotates the dummy's forward vector.
            var randomizedDirection = Quaternion.Euler(randomDirectionOffset) * initialDirection;
            return randomizedDirection;
        }

        protected void PlayShotEffect(Transform position)
        {
            _weaponView?.PlayShootingEffect(position);
            PlaySound(_weaponConfigData.ShotSound);
        }

        #endregion

        public void SetDisarmDuration(float duration)
        {
            _weaponView?.PlayDisarmEffect(duration);
        }

        public virtual void DoUpdate(float delta)
        {
            // The tick is updated first, even without a timer, so dispersion uses the current
            // simulation tick.
            _shootRandomizer.Tick = _gameState.LocalPlayerTick;
            if (_shootingTimer == null)
            {
                return;
            }
            var shoot = new List<float>();
            var isFiring = IsShooting && !IsShootingLocked();
            // The timer fills shoot with one time offset per shot due in this frame. A locked or
            // idle weapon passes false, so no shots are produced.
            _shootingTimer.DoUpdate(delta, isFiring, shoot);
            // The reload progress delta is scaled by 100 and sent as a continuous sound value.
            PlaySound(_reloadingSoundEventId, _shootingTimer.ReloadProgressDelta * 100);
            foreach (var timeDelta in shoot)
            {
                if (!MakeShot(timeDelta))
                {
                    _shootingTimer.ResetShotTimer();
                }
            }
        }

        public bool IsShootingLocked()
        {
            // An inactive weapon is always locked.
            if (!IsActive)
            {
                return true;
            }

            var currentTargetPlayer = (CurrentTarget as Player);
            // do not shoot in this weapon without target
            if (_weaponConfigData.IsTargetRequired)
            {
                // Weapons that need a target fire only at a Player that the aimer has locked on.
                if (currentTargetPlayer == null || !IsTargetLocked)
                {
                    return true;
                }
            }

            if (currentTargetPlayer != null)
            {
                // range locking
                Vector3 shooterOffset = Model.ShootingDummy.position - currentTargetPlayer.AimPoint;
                // Range limits apply only to Player targets. For example, with MinRange 5, a
                // target 3 units away gives 9 < 25 and locks firing unless CanShootLessThenRange
                // is set.
                if (!_weaponConfigData.CanShootLessThenRange && shooterOffset.sqrMagnitude < MinRange * MinRange)
                {
                    return true;
                }
                if (!_weaponConfigData.CanShootMoreThenRange && shooterOffset.sqrMagnitude > MaxRange * MaxRange)
                {
                    return true;
                }
            }

            return false;
        }

        #region IUpdatable

        public int UpdateQueue => (int) UpdateQueues.TimeDependentActs;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
        #endregion

        #region Death

        public float MaxRange => _weaponConfigData.MaxRange;
        public float MinRange => _weaponConfigData.MinRange;

        public void Dispose()
        {
            _aimer?.Dispose();
            _aimer = null;
            _updateService.RemoveFromUpdateQueue(this);
            IsShooting = false;
            // The MonoBehaviour cast uses Unity's null check, so a model that is not a live Unity
            // object is not disposed here.
            if ((Model as MonoBehaviour) != null)
            {
                Model.Dispose();
            }
        }

        #endregion

        #region LD

        public void SaveState(WeaponState state)
        {
            // Only the remaining ammo is saved and restored. Reload and shot timing are not.
            state.AmmoLeft = _shootingTimer.Ammo;
        }

        public void ApplyState(WeaponState state)
        {
            _shootingTimer.Ammo = state.AmmoLeft;
        }

        #endregion

        #region Zenject Injection

        public void InjectPhysic(IWeaponModel physicModel)
        {
            // Passing the same model again does nothing, which keeps a second aimer from being
            // created.
            if (Model == physicModel)
            {
                return;
            }
            Model = physicModel;
            if (_weaponConfigData.HasAimer)
            {
                // The aimer turns the tower's parent toward the target, using the projectile speed
                // and prediction time to lead moving targets.
                _aimer = new Aimer(_updateService)
                {
                    Root = Model.Tower.parent,
                    TurnRate = _weaponConfigData.AimingSpeed,
                    ProjectileSpeed = _weaponConfigData.ProjectileSpeed,
                    PredictionTime = _weaponConfigData.AimerPredictionTime
                };
                _aimer.SetUpdateQueue((int)UpdateQueues.Aimers);
            }
        }

        public void InjectView(WeaponView view)
        {
            // Model must be set before this call, because the view is parented to Model.Root.
            _weaponView = view;
            
            view.transform.SetParent(Model.Root);
            _damageInfo.Explosion = _weaponView.GetExplosionEffect();
            _damageInfo.Projectile = _weaponView.GetProjectileEffect();
            _damageInfo.Hit = _weaponView.GetHitEffect();

            var meshes = view.GetComponentsInChildren<MeshRenderer>();
            foreach (var mesh in meshes)
            {
                var rockets = mesh.gameObject.transform;
                // Each mesh and particle transform is moved under the model child with the same
                // name, without keeping its world pose, and then Reset is applied. This is how
                // view pieces follow the matching model parts.
                rockets.SetParent(Model.Root.FindChildByName(rockets.name), false);
                rockets.Reset();
            }

            var effects = view.GetComponentsInChildren<ParticleSystem>();
            foreach (var effect in effects)
            {
                var rockets = effect.gameObject.transform;
                rockets.SetParent(Model.Root.FindChildByName(rockets.name), false);
                rockets.Reset();
            }
        }

        #endregion

        #region callbacks

        private void ShootingTimerOnStopReloading(bool fullAmmo)
        {
            if (fullAmmo)
            {
                // The stop sound plays only when reloading ends with full ammo.
                PlaySound(_weaponConfigData.ReloadStopSound);
            }
        }

        private void ShootingTimerOnStartReloading(bool isDontShooting)
        {
        }

        #endregion

        #region sound

        public ISoundConsumer SoundConsumer { get; set; }
        #endregion

        /// <summary>
        /// With no sound consumer set, sounds are silently skipped. One overload pushes an event
        /// and the other sets a continuous value.
        /// </summary>
        private void PlaySound(string soundEvent) => SoundConsumer?.PushSoundEvent(soundEvent);
        private void PlaySound(string soundEvent, float value) => SoundConsumer?.SetSoundValue(soundEvent, value);

        /// <summary>
        /// Weapons start out aiming, so AimAt follows the given target until this is turned off.
        /// </summary>
        public bool IsAiming { get; set; } = true;

        protected DamageInfo _damageInfo = new DamageInfo();

        public class Factory : PlaceholderFactory<WeaponConfigData, Weapon>
        {
            private readonly DiContainer _container;

            public Factory(DiContainer cont)
            {
                _container = cont;
            }
            
            public override Weapon Create(WeaponConfigData config)
            {
                Weapon weapon = null;
                
                // The weapon type is chosen by the config's exact runtime type: a
                // RocketWeaponConfigData builds a RocketWeapon. Instantiating through the
                // container fills the injected fields before ApplyConfig creates the timer and
                // damage data.
                if (config.GetType() == typeof(RocketWeaponConfigData))
                {
                    weapon = _container.Instantiate<RocketWeapon>();
                }

                if (config.GetType() == typeof(WeaponConfigData))
                {
                    weapon = _container.Instantiate<Weapon>();
                }

                weapon.ApplyConfig(config);
                return weapon;
            }
        }
    }
}
