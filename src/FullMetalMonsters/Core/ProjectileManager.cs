/*
 * Simulates projectiles as plain data held in the shared GameState, grouped by their DamageInfo,
 * and advances them every simulation tick. SpawnProjectile creates a projectile and can advance it
 * ahead by a time shift. On each tick, DoUpdate removes expired projectiles, tests each one's
 * travel against physics through ProcessHit, and otherwise moves it and drives its particle
 * effect. ProcessHit uses a raycast for plain shots, and explosion, arming and proximity rules for
 * rocket configs. It passes hits to ProcessDamage or ProcessRocketDamage, which record damage in
 * GameState and play effects and sounds. A projectile is finished by setting its Lifetime to zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using DG.Tweening;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.FX;
using FullMetalMonsters.Sounds;


namespace FullMetalMonsters.Core{
    public class ProjectileManager : MonoBehaviour, IUpdatable
    {
        [Inject] private GameState _state;
        [Inject] private SimulationUpdateService _updateService;
        [Inject] private ISoundManager _soundManager;
        [Inject] private ConfigService _configService;
        [Inject] private ClientPlayerStatistic _playerStatistic;
        
        /// <summary>
        /// A single parameter object is reused for every effect call. Each caller overwrites the
        /// fields it needs, so any field it leaves alone keeps the value from the previous use.
        /// </summary>
        private readonly VisualEffectParams _emitParams = new VisualEffectParams();
        /// <summary>
        /// Starts at 1 because a ParticleId of 0 marks a projectile whose particle has not been
        /// started yet.
        /// </summary>
        private uint _idGen = 1;

        private readonly List<DamageReceiver> _damageReceivers = new List<DamageReceiver>();

        /// <summary>
        /// Shared non-alloc buffers, sized in Start. A physics query returns at most the buffer
        /// length, so any further hits in one query are dropped.
        /// </summary>
        private Collider[] _collidersBufferForRayCasting;
        private RaycastHit[] _raycastHitBufferForRayCasting;
    
        public void Awake()
        {
            _emitParams.Id = 0;
            _emitParams.HoldLinks = true;
        }

        private void Start()
        {
            // The size comes from the design value RayCastNonAllocBufferSize (default 6) and is
            // truncated to an int, so 6.9 gives 6 slots.
            var rayCastBufferSize = (int)_configService.GetDesignFloat("RayCastNonAllocBufferSize", 6f);
            _collidersBufferForRayCasting = new Collider[rayCastBufferSize];
            _raycastHitBufferForRayCasting = new RaycastHit[rayCastBufferSize];
        }
        
        private void OnEnable()
        {
            // Registering with the simulation update service is what drives DoUpdate, and
            // disabling the object stops the ticks until it is re-enabled.
            _updateService.AddToUpdateQueue(this);
        }

        private void OnDisable()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }

        private void PlayHitEffect(Vector3 position, Vector3 direction, DamageInfo info, Collider collider)
        {
            _emitParams.Position = position;
            // A random point inside the unit sphere is added before normalizing, which scatters
            // hit effects around the surface normal.
            _emitParams.Direction = (direction + UnityEngine.Random.insideUnitSphere).normalized;
            _emitParams.TimeToLive = 0f;
            _emitParams.Velocity = Vector3.zero;
        
            if (info.Hit != null)
            {
                info.Hit.Play(_emitParams);
            }

            if (info.HitSounds != null && collider != null)
            {
                // The sound is picked by the material type found on the collider or its parents.
                // No sound plays if there is no material component, no entry for that type, or an
                // empty event name.
                var materialDetector = collider.GetComponentInParent<MaterialTypeComponent>();
                if (materialDetector != null && info.HitSounds.TryGetValue(materialDetector.Type, out var value) && !string.IsNullOrEmpty(value))
                {
                    _soundManager.SetEvent(value, collider.gameObject);
                }
            }
        }
        
        private void PlayExplosionEffect(Vector3 position, DamageInfo info, Collider collider)
        {
            _emitParams.Position = position;
            _emitParams.Direction = Vector3.forward;
            _emitParams.TimeToLive = 0f;
            _emitParams.Velocity = Vector3.zero;
        
            if (info.Explosion != null)
            {
                info.Explosion.Play(_emitParams);
            }
        
            if (info.HitSounds != null && collider != null)
            {
                var materialDetector = collider.GetComponentInParent<MaterialTypeComponent>();
                if (materialDetector != null && info.HitSounds.TryGetValue(materialDetector.Type, out var value) && !string.IsNullOrEmpty(value))
                {
                    _soundManager.SetEvent(value, collider.gameObject);
                }
            }
        }
        
        bool ProcessZeroRadiusProjectile(Projectile proj, DamageInfo damageInfo, float timeDelta)
        {
            // Casts only across the distance travelled this step (speed times delta). For example,
            // speed 50 and delta 0.02 tests 1 unit ahead.
            var size = Physics.RaycastNonAlloc(proj.Position, proj.Direction, _raycastHitBufferForRayCasting, proj.Speed * timeDelta, damageInfo.CollisionMask);
            // Only the nearest hit counts, and if ProcessDamage rejects it the projectile keeps
            // flying.
            return size > 0 && ProcessDamage(FirstByDistance(_raycastHitBufferForRayCasting, size), proj);
        }
        
        /// <summary>
        /// Scans the first size entries linearly for the smallest distance, because RaycastNonAlloc
        /// does not guarantee any ordering of its results.
        /// </summary>
        RaycastHit FirstByDistance(RaycastHit[] hits, int size)
        {
            RaycastHit? result = null;
            float distance = float.MaxValue;

            for (int i = 0; i < size; i++)
            {
                var hit = hits[i];
                if (hit.distance < distance)
                {
                    distance = hit.distance;
                    result = hit;
                }
            }

            return result ?? hits.FirstOrDefault();
        }
        
        bool ProcessHit(Projectile proj, DamageInfo damageInfo, float timeDelta)
        {
            // Damages every collider in the first size entries (a size of -1 means the whole
            // array). It then plays one explosion at the projectile position, using the last
            // collider to pick the hit sound.
            void RocketDamageAndEffect(Collider[] hits, Projectile projectile, int size)
            {
                if (size == -1)
                    size = hits.Length;
                    
                for (var i = 0; i < size; i++)
                {
                    var collider = hits[i];
                    ProcessRocketDamage(collider, projectile);
                }

                PlayExplosionEffect(projectile.Position, projectile.Info, size > 0 ? hits[size - 1] : null);
            }
            
            // Non-rocket weapons, and rockets with no explosion radius, behave as point
            // projectiles.
            if (!(damageInfo.Config is RocketWeaponConfigData rocketConfig))
            {
                return ProcessZeroRadiusProjectile(proj, damageInfo, timeDelta);
            }

            if (rocketConfig.ExplosionRadius <= Mathf.Epsilon)
            {
                return ProcessZeroRadiusProjectile(proj, damageInfo, timeDelta);
            }

            // Checks for a direct impact along this step's path, for rockets that have a blast
            // radius.
            var size = Physics.RaycastNonAlloc(proj.Position, proj.Direction, _raycastHitBufferForRayCasting, proj.Speed * timeDelta, damageInfo.CollisionMask);
            
            if (size > 0)
            {
                var first = FirstByDistance(_raycastHitBufferForRayCasting, size);

                var receiver = first.collider.GetComponent<DamageReceiver>();
                
                // A nearest hit on a receiver whose instance id equals the sender's instance id is
                // ignored, so the rocket does not detonate on the shooter's own collider.
                if (receiver != null && receiver.InstanceId == damageInfo.SenderInstanceId)
                {
                    return false;
                }
                
                // On impact, every collider in the damage mask within ExplosionRadius of the
                // current position is passed on. Team filtering happens later, in
                // ProcessRocketDamage.
                size = Physics.OverlapSphereNonAlloc(proj.Position, rocketConfig.ExplosionRadius, _collidersBufferForRayCasting, damageInfo.DamageMask);
                RocketDamageAndEffect(_collidersBufferForRayCasting, proj, size);
                return true;
            }
            
            // Elapsed flight time is ProjectileLifetimeMax minus the remaining Lifetime. For
            // example, a max of 5 and a lifetime of 4.7 give 0.3, so with TimeToActivateRocket at
            // 0.5 the proximity fuse is still off and only a direct impact detonates.
            if (rocketConfig.TimeToActivateRocket > rocketConfig.ProjectileLifetimeMax - proj.Lifetime)
                return false;
            
            // The proximity fuse runs only when an activation radius is set and the rocket has a
            // target (-1 means none). A sphere cast of that radius along the path detonates the
            // rocket when it touches a receiver with the target's instance id.
            if (rocketConfig.ActivationRadius > Mathf.Epsilon && proj.TargetId != -1)
            {
                size = Physics.SphereCastNonAlloc(proj.Position, rocketConfig.ActivationRadius, proj.Direction.normalized, _raycastHitBufferForRayCasting, proj.Speed * timeDelta, Utils.AimMask);

                for (var i = 0; i < size; i++)
                {
                    var hit = _raycastHitBufferForRayCasting[i];
                    var receiver = hit.collider.GetComponent<DamageReceiver>();

                    if (receiver == null)
                        continue;

                    if (receiver.InstanceId == proj.TargetId)
                    {
                        // The whole hit buffer is mapped to colliders, but only the first size
                        // entries are processed.
                        RocketDamageAndEffect(_raycastHitBufferForRayCasting.Select(el => el.collider).ToArray(), proj, size);
                        return true;
                    }
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// Lifetime starts at the DamageInfo's ProjectileLifetimeMax. A positive timeShift catches
        /// the projectile up: its path over that interval is tested first, and on a hit the
        /// projectile is returned already finished and never enters GameState. Otherwise it is
        /// moved forward and its lifetime is shortened by timeShift.
        /// </summary>
        public Projectile SpawnProjectile(Vector3 position, Vector3 direction, float speed,
            float timeShift, float maxRange, DamageInfo damage, short targetId, Vector3 targetPoint)
        {
            var newProj = new Projectile
            {
                Position = position,
                Speed = speed,
                Direction = direction,
                Info = damage,
                Lifetime = damage.ProjectileLifetimeMax,
                TargetId = targetId,
                TargetPoint = targetPoint
            };

            if (timeShift > 0f)
            {
                if (ProcessHit(newProj, damage, timeShift))
                {
                    return newProj;
                }

                newProj.Lifetime -= timeShift;
                newProj.Position += newProj.Speed * newProj.Direction * timeShift;
            }

            // Projectiles are bucketed per DamageInfo instance, and DoUpdate passes that key back
            // to ProcessHit as the damage source.
            if (!_state.Projectiles.ContainsKey(damage))
            {
                _state.Projectiles.Add(damage, new List<Projectile>());
            }

            // Zero means no particle exists yet; DoUpdate assigns an id and starts the effect on
            // the first tick.
            newProj.ParticleId = (uint)0;
            
            _state.Projectiles[damage].Add(newProj);
            return newProj;
        }
        
        /// <summary>
        /// Applies blast damage to one collider. An enemy receiver whose mask lacks the damage type
        /// is skipped and returns false. Otherwise the weapon config's Damage goes to the player
        /// who owns the receiver, if that player is still present. The projectile is ended in every
        /// case that is not skipped, including friendly and non-receiver colliders.
        /// </summary>
        private bool ProcessRocketDamage(Collider collider, Projectile proj)
        {
            var receiver = collider.GetComponent<DamageReceiver>();
            if (receiver != null && receiver.TeamId != proj.Info.TeamId)
            {
                if (!receiver.DamageReceiveMask.HasFlag(proj.Info.Type))
                {
                    return false;
                }
                
                var explodeReceiver = _state.Players.Find((pl)=>pl.InstanceId == receiver.OwnerInstanceId);

                if (explodeReceiver != null)
                {
                    _state.AddDamage(explodeReceiver, receiver.InstanceId, new DamageInstance(proj.Info.Type, proj.Info,
                        (proj.Info.Config as WeaponConfigData).Damage));
                }

                receiver.PlayHit(proj.Position);
            }
            proj.Lifetime = 0f;
            return true;
        }
        
        /// <summary>
        /// Handles a direct hit. An enemy receiver is either blocked by its damage mask (returns
        /// false, so the projectile keeps flying) or damaged and shown a hit. A friendly receiver
        /// owned by the sender returns false, so shots pass through the shooter's own parts. Any
        /// other friendly receiver, or a collider with no receiver, stops the projectile with a hit
        /// effect and no damage.
        /// </summary>
        private bool ProcessDamage(RaycastHit hit, Projectile proj)
        {
            var receiver = hit.collider.GetComponent<DamageReceiver>();
            if (receiver != null)
            {
                if (receiver.TeamId != proj.Info.TeamId)
                {
                    if (!receiver.DamageReceiveMask.HasFlag(proj.Info.Type))
                    {
                        return false;
                    }
                    
                    var normalReceiver = _state.Players.Find((pl)=>pl.InstanceId == receiver.OwnerInstanceId);

                    if (normalReceiver != null)
                    {
                        _state.AddDamage(normalReceiver, receiver.InstanceId, new DamageInstance(proj.Info.Type, proj.Info,
                            (proj.Info.Config as WeaponConfigData).Damage));
                    }

                    receiver.PlayHit(hit.point);
                }
                else if (receiver.OwnerInstanceId == proj.Info.SenderInstanceId)
                {
                    return false;
                }
                
                
            }
            PlayHitEffect(hit.point, hit.normal, proj.Info, hit.collider);
            proj.Lifetime = 0f;
            return true;
        }

        /// <summary>
        /// Credits the first participant who is not a bot as the killer. Then, for each bot that
        /// has a player in GameState, it adds Cheat damage equal to that bot's current HP plus 1,
        /// so one damage instance exceeds its remaining health. The roster comes from the match
        /// parameters and the players come from the manager's GameState.
        /// </summary>
        public static void KillAllBotsCheat(ProjectileManager system, MatchParameters s)
        {
            var killer = s.Players.FirstOrDefault((u => u.PlayerType != PlayerType.Bot));

            var p = system._state.Players.FirstOrDefault(u => u.PlayerId == killer.Id);
            
            foreach (var bot in s.Players.Where((u => u.PlayerType == PlayerType.Bot)))
            {
                var receiver = system._state.Players.FirstOrDefault(u => u.PlayerId == bot.Id);

                    if (receiver != null)
                    {
                        system._state.AddDamage(receiver, receiver.InstanceId, 
                            new DamageInstance(DamageType.Cheat,new DamageInfo()
                            {
                                TeamId = p.TeamId,
                                SenderInstanceId = p.InstanceId,
                                SenderPlayerId = p.PlayerId
                            }, 
                                system._state.PlayerStates.First(u=>u.InstanceId==receiver.InstanceId).Hp+1));
                    }
            }
        }
        
        /// <summary>
        /// Per-tick step over every bucket. Each removal inside the for loop is paired with i-- so
        /// the element that shifts into slot i is not skipped. The hit test covers at most the
        /// remaining lifetime, so the final step's check stops where the projectile's life ends.
        /// </summary>
        public void DoUpdate(float delta)
        {
            int size = 0;
            foreach (var projectileList in _state.Projectiles)
            {
                for (int i = 0; i < projectileList.Value.Count; i++)
                {
                    var proj = projectileList.Value[i];
                    {
                        if(proj.Lifetime <= 0)
                        {
                            projectileList.Value.Remove(proj);
                            i--;
                        }
                        else if (ProcessHit(proj, projectileList.Key, Mathf.Min(delta, proj.Lifetime)))
                        {
                            projectileList.Value.Remove(proj);
                            i--;
                            // Stopping by ParticleId ends the effect started for this projectile;
                            // if the id is still 0, no effect was ever started.
                            if (proj.Info.Projectile != null)
                                proj.Info.Projectile.Stop(proj.ParticleId);
                        }
                        else
                        {
                            // A surviving projectile loses delta of lifetime. If that drops it to
                            // zero or below, it is removed on the next tick before any hit test.
                            proj.Lifetime -= delta;
                            _emitParams.Direction = proj.Direction;
                            _emitParams.Velocity = proj.Direction * proj.Speed;
                            _emitParams.TimeToLive = proj.Lifetime;

                            // On the first surviving tick, a fresh id is taken from _idGen and
                            // stored on the projectile, and the particle starts at the current
                            // position.
                            if (proj.ParticleId == 0)
                            {
                                _emitParams.Position = proj.Position;
                                _emitParams.Id = proj.ParticleId = _idGen++;
                               
                                if (proj.Info.Projectile != null)
                                    proj.Info.Projectile.Play(_emitParams);
                            }
                            else
                            {
                                // Later ticks update the existing particle, stepping the position
                                // back by one frame of travel based on Time.deltaTime rather than
                                // the simulation delta.
                                _emitParams.Position = proj.Position - proj.Speed * proj.Direction * Time.deltaTime;
                                _emitParams.Id = proj.ParticleId;
                               
                                if (proj.Info.Projectile != null)
                                    proj.Info.Projectile.UpdateParams(_emitParams);
                            }

                            // The position advances by the full delta after the effect has been
                            // updated.
                            proj.Position += proj.Speed * proj.Direction * delta;
                            ++size;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The queue value handed to the update service, which decides its ordering against other
        /// queues.
        /// </summary>
        public int UpdateQueue { get; } = 1;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
