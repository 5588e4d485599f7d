/*
 * Runs a two-team beacon mode on top of team deathmatch rules: each team starts with a score pool
 * that falls when its players die and while the other team holds beacons, and the first team to
 * reach zero loses. Timing values come from config in the constructor and are converted from
 * seconds to simulation ticks. Each UpdateMatchState tick refreshes player states from the
 * samplers, counts falls below the map as deaths, advances capture countdowns from who stands in
 * each beacon's radius, and drains scores; CheckEndCondition then ends the match when a score
 * reaches zero.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.GameServer
{
    public class Conquest : Game_TDM
    {
        private DominationConfigData _matchConfig;
        private GameLogicConfig _logicConfig;

        /// <summary>
        /// Latest sampled state per player key, rebuilt each tick in UpdateMatchState;
        /// PlayersNearBeacon reads it, so beacon checks see positions from the last update.
        /// </summary>
        private Dictionary<byte, PlayerState> _actualStates = new Dictionary<byte, PlayerState>();

        /// <summary>
        /// These tick defaults are kept only when the domination or logic config is missing from
        /// the config dictionary.
        /// </summary>
        private ushort _captureTicks = 150;
        private ushort _recaptureTicks = 300;
        private byte _timeToScore = 30;
        private ushort _initialScore = 1000;
        private ushort _deathPenalty = 20;
        /// <summary>
        /// Capture speed per tick, indexed by the number of uncontested players in the zone minus
        /// one: one player removes 1 tick, two to five remove 2. It needs an entry for every player
        /// count that can stand in a zone.
        /// </summary>
        private List<float> _captureMultiplier = new List<float> { 1, 2f, 2f, 2f, 2f };
        public Conquest(Dictionary<string, EntityWithId> config, 
            Dictionary<string, EntityWithId> mapsConfig, 
            MatchParameters matchParameters, 
            ITaskScheduller executionFiber, 
            IEventsSender eventsSender, 
            IActorsProvider actorsProvider, 
            IMatchLogger logger, 
            GameSettings settings) : 
            base(config, mapsConfig, matchParameters, executionFiber, eventsSender, actorsProvider, logger, settings)
        {
            _matchConfig = config.Values.FirstOrDefault(el => el is DominationConfigData) as DominationConfigData;
            _logicConfig = config.Values.FirstOrDefault(el => el is GameLogicConfig) as GameLogicConfig;
            if (_matchConfig != null && _logicConfig != null)
            {
                // Seconds times simulation rate give ticks, e.g. CaptureTime 5 at 30 ticks per
                // second gives 150.
                _captureTicks = (ushort)Math.Round(_matchConfig.CaptureTime * _logicConfig.SimulationFreq);
                _recaptureTicks = (ushort)Math.Round(_matchConfig.RecaptureTime * _logicConfig.SimulationFreq);
                // Ticks between scoring events per beacon: MatchDuration 300, rate 30, 3 beacons
                // and AllBeaconsScore 900 give 300*30*3/900 = 30. The result is stored in a byte,
                // so config must keep it within 0 to 255.
                _timeToScore = (byte)Math.Round(_matchConfig.MatchDuration * _logicConfig.SimulationFreq * _matchConfig.BeaconsCount / _matchConfig.AllBeaconsScore);
                _initialScore = (ushort)_matchConfig.ScoreCount;
                _deathPenalty = (ushort)_matchConfig.DeathPenalty;
                _captureMultiplier = _matchConfig.MultiCapturingMultipliers;
            }          
        }
        public override void InitiateMatch()
        {
            InitMatchBase();

            var settings = _mapsConfig[_matchParameters.MatchLocation] as MapServerConfig;
            ConquestPresetConfig conquestSettings = settings.ObjectivesConfig.Find(obj => obj.Mode == _matchParameters.MatchConfig.Objective).Presets[_matchParameters.MapPresentIndex] as ConquestPresetConfig;
            _spawnPointsUsed.Add((byte)0);
            _spawnPointsUsed.Add((byte)0);           
            for(int i = 0; i < conquestSettings.BeaconConfigs.Count; i++)
            {
                // Ids are index plus one so that beacon id 0 stays free for the base spawn handled
                // by GetSpawnPos and GetSpawnResponse.
                _state.BeaconStates.Add(new BeaconState() { Id = (byte)(i + 1), Config = conquestSettings.BeaconConfigs[i] });
            }
           
            // Only teams 1 and 2 exist, which lets other code find the opposing team with Key !=
            // team.
            _state.TeamScores.Add(new FullMetalMonsters.Configs.SerializableKeyValuePair<byte, TeamScore>(1, new TeamScore {  Score = _initialScore }));
            _state.TeamScores.Add(new FullMetalMonsters.Configs.SerializableKeyValuePair<byte, TeamScore>(2, new TeamScore { Score = _initialScore }));
            _aliveDinosCount.Add(1,0);
            _aliveDinosCount.Add(2, 0);
        }
        private List<PlayerState> PlayersNearBeacon(BeaconState beacon)
        {
            List<PlayerState> result = new List<PlayerState>();
            foreach(var state in _actualStates)
            {
                // Dead players are excluded. Squared distance is compared with squared radius to
                // avoid a square root: radius 5 and distance 4 give 16 < 25, so the player counts,
                // while a distance of exactly 5 does not.
                if(_deadRecords.Find(dead => dead != null && dead.InstanceId == state.Value.InstanceId) == null &&  Vector3Shared.SqrDistance(state.Value.Position, beacon.Config.Position) < beacon.Config.Radius * beacon.Config.Radius)
                {
                    result.Add(state.Value);
                }              
            }
            return result;
        }
        protected override void GetSpawnPos(byte beaconId, byte teamId, out Vector3Shared position, out QuaternionShared rotation)
        {
            if(beaconId == 0)
            {
                base.GetSpawnPos(0, teamId, out position, out rotation);
                return;
            }
            var beacon = _state.BeaconStates.Find(beac => beac.Id == beaconId);
            // The index advances before use, so spawns cycle through the beacon's points from
            // whatever value it holds; starting from 0 with three points, the order is 1, 2, 0, 1.
            beacon.SpawnPointsUsed = (byte)((beacon.SpawnPointsUsed + 1) % beacon.Config.SpawnPoints.Count);
            var spawnConfig = beacon.Config.SpawnPoints[beacon.SpawnPointsUsed];
           
            position = spawnConfig.Position;
            rotation = spawnConfig.Rotation;
        }
        protected override SpawnResponse GetSpawnResponse(SpawnRequest request)
        {
            if(request.BeaconId == 0)
            {
                return base.GetSpawnResponse(request);
            }
            // The entry is created before the checks, so even a rejected request leaves an empty
            // list for the player.
            if (!_playerSpawnedDinos.ContainsKey(request.PlayerId))
            {
                _playerSpawnedDinos.Add(request.PlayerId, new List<byte>());
            }
         
            var player = _matchParameters.Players.Find(pl => pl.Id == request.PlayerId);
            var beacon = _state.BeaconStates.Find(beac => beac.Id == request.BeaconId);

            bool enemyInZone = false;
            // Any living player near the beacon whose team differs from the owner's blocks the
            // spawn. A neutral beacon has TeamId 0, so there any nearby player with a non-zero
            // team blocks it.
            if(beacon != null && PlayersNearBeacon(beacon).Any(pl => pl.TeamId != beacon.TeamId))
            {
                enemyInZone = true;
            }


            
            if (player == null || beacon == null || enemyInZone)
            {
                return new SpawnResponse() { Approved = false, PlayerId = request.PlayerId };
            }
            return base.GetSpawnResponse(request);
        }  
        protected override void OnPlayerDied(byte playerId, byte instanceId, byte hangarId)
        {
            base.OnPlayerDied(playerId, instanceId, hangarId);
            var team = _matchParameters.Players.Find(pl => pl.Id == playerId).Team;
            var scr = _state.TeamScores.Find(teamscore => teamscore.Key == team);
            // Scores are ushort but the subtraction happens in int, so it can go negative and is
            // clamped: score 10 with penalty 20 gives max(-10, 0) = 0.
            scr.Value.Score = (ushort)Math.Max(scr.Value.Score - _deathPenalty, 0);
            
        }
        protected override void UpdateMatchState(uint tick)
        {
            base.UpdateMatchState(tick);
            
            // The samplers are read under _dataLocker, and _actualStates is filled here before the
            // beacon loop below reads it outside the lock.
            lock(_dataLocker)
            {
                foreach(var sampler in _stateSamplers)
                {
                    if(!_actualStates.ContainsKey(sampler.Key))
                    {
                        _actualStates.Add(sampler.Key, sampler.Value.GetClosestSample(tick).Data);
                    }
                    else
                    {
                        _actualStates[sampler.Key] = sampler.Value.GetClosestSample(tick).Data;
                    }
                    // A player below Y -100 has left the map. A record naming the player as their
                    // own killer is added first, so later ticks and PlayersNearBeacon treat them
                    // as dead and the death is counted once.
                    if(_actualStates[sampler.Key] != null && _actualStates[sampler.Key].Position.Y < -100 && _deadRecords.Find(dead => dead.InstanceId == _actualStates[sampler.Key].InstanceId) == null)
                    {
                        _deadRecords.Add(new KillerRecord() { InstanceId = _actualStates[sampler.Key].InstanceId, KillerId = _actualStates[sampler.Key].InstanceId});
                        OnPlayerDied(sampler.Key, _actualStates[sampler.Key].InstanceId, _actualStates[sampler.Key].HangarId);
                    }
                }
            }

            foreach (var state in _state.BeaconStates)
            {
                {
                    var near = PlayersNearBeacon(state);
                    // True when the zone is empty or every player shares the first player's team.
                    // A contested zone keeps its countdown frozen, because the decrement below
                    // requires this.
                    bool onlyOneTeam = near.Count == 0 || near.TrueForAll(u => u.TeamId == near.First().TeamId);
                    if (near.Count == 0)
                    {
                        state.TicksToCapture = 0;
                        state.CapturingTeamId = 0;
                    }
                    else
                    {
                        if (state.TicksToCapture == 0 && near.First().TeamId != state.TeamId && onlyOneTeam)
                        {
                            // A countdown starts only when none is running and the uncontested
                            // team is not the owner: a neutral beacon uses _captureTicks, an owned
                            // one uses _recaptureTicks.
                            state.TicksToCapture = state.TeamId == 0 ? _captureTicks : _recaptureTicks;
                        }
                        // The owner standing alone in its zone cancels an enemy countdown.
                        if(near.First().TeamId == state.TeamId && onlyOneTeam)
                        {
                            state.TicksToCapture = 0;
                            state.CapturingTeamId = 0;
                        }
                    }
                    if(state.TicksToCapture > 0 && onlyOneTeam)
                    {
                        // The float step is subtracted and the result truncated to ushort: 150
                        // with two players and a multiplier of 2 gives 148, so the capture takes
                        // 75 ticks instead of 150.
                        state.TicksToCapture = (ushort)Math.Max(0, (state.TicksToCapture - _captureMultiplier[near.Count - 1]));
                        if(state.TicksToCapture <= 0)
                        {
                            state.TicksToCapture = 0;
                            // Reaching zero on an owned beacon only neutralises it. On the next
                            // tick a new _captureTicks countdown starts if the same team still
                            // stands alone there, so taking an enemy beacon costs recapture plus
                            // capture time.
                            if (state.TeamId != 0)
                            {
                                state.TeamId = 0;
                            }
                            else
                            {
                                // Capture credit goes to the first player in the near list, and
                                // the scoring timer restarts for the new owner.
                                _statistics.OnPlayerBeaconCaptured(near.First().PlayerId);
                                state.TeamId = near.First().TeamId;
                                state.TicksToScore = _timeToScore;
                            }
                        }
                        else
                        {
                            // CapturingTeamId shows who is taking the beacon while the countdown
                            // runs; it is reset to 0 when the zone empties or the owner stands
                            // alone.
                            state.CapturingTeamId = near.First().TeamId;
                        }
                    }                 
                }
                if (state.TeamId != 0)
                {
                    // Every owned beacon counts down on its own timer every tick, whether or not
                    // players are nearby.
                    state.TicksToScore--;
                    if (state.TicksToScore == 0)
                    {
                        // With only teams 1 and 2, the key that is not the owner picks the
                        // opposing team.
                        var score = _state.TeamScores.Find(tm => tm.Key != state.TeamId);
                        // Each firing takes as many points as the owner holds beacons, so with two
                        // owned beacons each of their timers removes 2 when it fires. The int
                        // result is clamped at 0, as in OnPlayerDied.
                        score.Value.Score = (ushort)Math.Max(score.Value.Score - _state.BeaconStates.FindAll(bec => bec.TeamId == state.TeamId).Count, 0);                       
                        state.TicksToScore = _timeToScore;
                    }
                }
            }
        }
        protected override void CheckEndCondition(uint tick)
        {
            base.CheckEndCondition(tick);
            foreach(var teamScore in _state.TeamScores)
            {
                // Scores are ushort, so this test means exactly zero.
                if(teamScore.Value.Score <= 0)
                {
                    if(_state.Result == null)
                    {
                        _state.Result = new MatchResult();
                    }
                    _state.Result.FinishReason = MatchFinishReason.Score;
                    // The winner is the other team's key; a result object the base check already
                    // created is reused.
                    _state.Result.WinnerTeam = _state.TeamScores.Find(team => team.Key != teamScore.Key).Key;
                    FinishMatch();
                }
            }
        }
    }
}
