/*
 * Holds the mutable per-match simulation data as public fields: samplers, tick counters that both
 * start at 1, player and beacon lists, accumulated damage and status records, and the match score
 * state. The only behaviour is the AddDamage extension, which files a damage instance under its
 * instance id and then notifies the affected player.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core.Network
{
    public class GameState
    {
        public Vector3? DeathPoint { get; set; }
        /// <summary>
        /// A plain monitor object for callers to lock on. No member here takes it, so any locking
        /// happens where these lists are used.
        /// </summary>
        public object SamplersLock = new object();

        public List<PlayerStateSampler> StateSamplers = new List<PlayerStateSampler>();
        public List<InputSampler> Samplers = new List<InputSampler>();

        public Sampler<MatchDataDTO> MatchStateSampler = new Sampler<MatchDataDTO>();
        public uint SimulationTick = 1;
        public uint LocalPlayerTick = 1;
        public List<PlayerState> PlayerStates = new List<PlayerState>();
        public MatchState MatchState = new MatchState();
        public object IntermediatesToServerLock = new object();
        public List<DamageRecord> AccumulatedDamageLocal = new List<DamageRecord>();
        public List<StatusEffectRecord> AccumulatedStatusEffectsLocal = new List<StatusEffectRecord>();
        public List<HPRecord> ServerSyncHealth = new List<HPRecord>();
        public List<KillerRecord> KillerRecords = new List<KillerRecord>();
        public List<Player> Players = new List<Player>();
        public List<Beacon> Beacons = new List<Beacon>();
        public Dictionary<DamageInfo, List<Projectile>> Projectiles = new Dictionary<DamageInfo, List<Projectile>>();
        public Dictionary<byte, List<DamageInstance>> DamageInstances = new Dictionary<byte, List<DamageInstance>>();
        public int CurrentSpawnRequestSlot = -1;
        public List<KeyValuePair<PlayerState, int>> DeadPlayers = new List<KeyValuePair<PlayerState, int>>();
        public IMatch Match;
    }

    public static class GameStateExtensions
    {
        /// <summary>
        /// Appends to the list for instanceId and creates that list on first use, so instances stay
        /// grouped by id. The player is notified only after the record is stored, and only when
        /// Damage is positive. An instance with Damage 0 is recorded but raises no OnDamageReceived
        /// call.
        /// </summary>
        public static void AddDamage(this GameState state, Player player, byte instanceId, DamageInstance damageInstance)
        {
            if (!state.DamageInstances.ContainsKey(instanceId))
            {
                state.DamageInstances.Add(instanceId,
                    new List<DamageInstance>(new[] {damageInstance}));
            }
            else
            {
                state.DamageInstances[instanceId].Add(damageInstance);
            }

            if (damageInstance.Damage > 0) player.OnDamageReceived(damageInstance);
        }
    }
}
