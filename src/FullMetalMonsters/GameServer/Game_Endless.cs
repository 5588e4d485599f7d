/*
 * Runs a free-for-all match that never ends. It keeps the FFA mode's per-team score setup and its
 * spawning, which cycles through the preset's spawn points in turn. It loads its preset from the
 * map's FFA objective. The finish, end-condition and all-players-left hooks have empty bodies, so
 * nothing here stops the match. InitPreset must set _presetConfig before GetSpawnPos casts it to
 * FreeForAllMatch.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;

#pragma warning disable 0612, 1591

namespace FullMetalMonsters.GameServer
{
    public class Game_Endless : Game_FFA
    {
        /// <summary>
        /// Index of the next spawn point. It only ever increases, and GetSpawnPos wraps it with a
        /// modulo over the point count.
        /// </summary>
        private int _currentSpawnPoint;

        public Game_Endless(Dictionary<string, EntityWithId> config,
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
                _state.TeamScores.Add(new SerializableKeyValuePair<byte, TeamScore>(p.Team, new TeamScore() { }));
                _aliveDinosCount.Add(p.Team, 0);
            }
        }

        protected override void GetSpawnPos(byte beaconId, byte teamId, out Vector3Shared position, out QuaternionShared rotation)
        {
            var spawnPoints = (_presetConfig as FreeForAllMatch).InitialSpawnPoints;
            // Neither beaconId nor teamId is used. With 3 spawn points, successive calls take
            // indices 0, 1, 2, 0 and so on.
            var spawnPoint = spawnPoints[_currentSpawnPoint++ % spawnPoints.Count];
            position = spawnPoint.Position;
            rotation = spawnPoint.Rotation;
        }

        /// <summary>
        /// This body is empty, as is CheckEndCondition below, so neither the end check nor the
        /// finish step ends this match.
        /// </summary>
        protected override void FinishMatch()
        {
            //no finish
        }

        public override void AllPlayersLeft()
        {
        }

        public PlayerProfile RemovePlayerFromMatch()
        {
            return null;
        }

        protected override void InitPreset()
        {
            // Takes the map's FFA objective even in this mode, then picks its preset by
            // MapPresentIndex.
            MatchObjectiveConfig matchObjectiveConfig = (_mapsConfig[_matchParameters.MatchLocation] as MapServerConfig).ObjectivesConfig.Find(obj => obj.Mode == MatchObjective.FFA);
            _presetConfig = matchObjectiveConfig.Presets[(int)_matchParameters.MapPresentIndex];
        }

        protected override void CheckEndCondition(uint tick)
        {
        }
    }
}
