/*
 * Gives each player's team a score entry and an alive count after the base match setup. Spawns are
 * placed by cycling in order through the preset's initial spawn points, with no regard to team or
 * beacon. It derives from the team deathmatch game and reuses its InitMatchBase before adding
 * these per-team entries.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;

#pragma warning disable 0612, 1591

namespace FullMetalMonsters.GameServer
{
    public class Game_FFA : Game_TDM
    {
        private int _currentSpawnPoint;

        public Game_FFA(Dictionary<string, EntityWithId> config,
                       Dictionary<string, EntityWithId> mapsConfig,
                       MatchParameters matchParameters,
                       ITaskScheduller executionFiber,
                       IEventsSender eventsSender,
                       IActorsProvider actorsProvider,
                       IMatchLogger logger, 
                       GameSettings settings)
            : base(config, mapsConfig, matchParameters, executionFiber, eventsSender, actorsProvider, logger, settings)
        {
        }

        public override void InitiateMatch()
        {
            InitMatchBase();

            foreach (MatchPlayer p in _matchParameters.Players)
            {
                // For each player, adds a TeamScore keyed by the player's Team byte and an alive
                // count that starts at zero.
                _state.TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(p.Team, new TeamScore() { }));
                _aliveDinosCount.Add(p.Team, 0);
            }
        }
        protected override void GetSpawnPos(byte beaconId,byte teamId, out Vector3Shared position, out QuaternionShared rotation)
        {
            List<SpawnPointConfig> spawnPoints = (this._presetConfig as FreeForAllMatch).InitialSpawnPoints;
            // The post-increment gives round-robin order. With 4 points, the fifth spawn reuses
            // index 0.
            SpawnPointConfig spawnPoint = spawnPoints[this._currentSpawnPoint++ % spawnPoints.Count];
            position = spawnPoint.Position;
            rotation = spawnPoint.Rotation;
        }
    }
}
