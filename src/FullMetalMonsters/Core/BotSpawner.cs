/*
 * Keeps one bot in the match by repeatedly asking the match to spawn it. On creation it registers
 * for AI-queue updates. If the bot has no player state yet, it schedules a first spawn request
 * after a delay. RequestSpawn picks a random living dino slot and, when there is one, a random
 * beacon of the bot's team. It then sends the request and retries at once if the request fails.
 * While a scheduled or in-flight request exists, _coroutine stays set. Once it is cleared by a
 * successful request, DoUpdate schedules a new request one second later whenever the bot has no
 * player state, for example after it dies.
 */
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
    #region BotSpawner

    public class BotSpawner: IUpdatable
    {
        private readonly byte _playerId;
        private readonly byte _teamId;
        private readonly List<DinoInstance> _dinos;
        private readonly IMatch _match;
        private readonly MatchParameters _parameters;
        private readonly GameState _gameState;
        private readonly SimulationUpdateService _sus;
        private readonly CoroutineRunner _runner;
        /// <summary>
        /// Holds the pending spawn coroutine. It is cleared only by a successful spawn request, so
        /// DoUpdate never schedules a second request while one is pending.
        /// </summary>
        private Coroutine _coroutine;

        public byte BotId => _playerId;
        public byte TeamId => _teamId;
        
        public BotSpawner(IMatch match, MatchParameters parameters, byte playerId, byte teamId, 
            List<DinoInstance> dinos, GameState gameState, SimulationUpdateService sus, 
            CoroutineRunner runner, ConfigService cfg)
        {
            _match = match;
            _parameters = parameters;
            _playerId = playerId;
            _teamId = teamId;
            _dinos = dinos;
            _gameState = gameState;
            _sus = sus;
            _runner = runner;
            // Registration happens before the early return below, so a spawner created for an
            // already spawned bot still checks for respawns in DoUpdate.
            _sus.AddToUpdateQueue(this);
            if (_gameState.PlayerStates.Find(st => st.PlayerId == _playerId) != null)
            {
                return;
            }
            if (_coroutine == null)
            {
                // A Local-type entry waits for the design value network_bot_spawn_delay, which
                // defaults to 15 seconds. Any other type waits 1 second.
                var delayInSeconds = parameters.Players.Find(u => u.Id == playerId).PlayerType == PlayerType.Local
                    ? cfg.GetDesignFloat("network_bot_spawn_delay", 15.0f)
                    : 1.0f;
                _coroutine = _runner.ExecuteAfterSeconds(RequestSpawn, delayInSeconds);
            }
        }

        public void RequestSpawn()
        {
            // A bot with no score entry yet is treated as having no dead slots.
            var personalScore = _gameState.MatchState.PlayerScore.Find(u => u.Key == _playerId)?.Value ?? new PersonalScore();
            var availableSet = new List<byte>(_dinos.Count);
            // Collects the indices of dinos that are not dead. For example, with 3 dinos and dead
            // slots {1}, the set is {0, 2}.
            for (byte i = 0; i < _dinos.Count; ++i)
            {
                if (!personalScore.DeadSlots.Contains(i))
                {
                    availableSet.Add(i);
                }
            }

            // Spawning stops when every slot is dead or the dead count reaches the pilot limit.
            // For example, with a PilotsCount of 2 and 2 dead slots, no spawn is made even if a
            // third dino is alive.
            if (availableSet.Count == 0
                || personalScore.DeadSlots.Count >= _parameters.Players.Find(u => u.Id == _playerId).PilotsCount)
            {
                return;
            }
            
            byte slot = availableSet.Random();
            byte beaconId = 0;

            if (_gameState.MatchState.BeaconStates.Count > 0)
            {
                // A beacon qualifies if it belongs to the bot's team and is being captured by no
                // team (id 0) or by its own team. If none qualify, beaconId stays 0.
                var availBeacons = _gameState.MatchState.BeaconStates
                    .Where(u => u.TeamId == TeamId && (u.CapturingTeamId == 0 || u.CapturingTeamId == TeamId)).ToArray();
                if (availBeacons.Length > 0)
                {
                    beaconId = availBeacons.Random().Id;
                }
            }
            Debug.Log($"Bot spawn {_playerId} START request slot {slot}, beacon {beaconId}");
            _match.RequestPlayerSpawn(_playerId, slot, beaconId).Then(() =>
            {
                Debug.Log($"Bot spawn {_playerId} FINISH request");
                _coroutine = null;
            }, exception =>
            {
                Debug.LogError($"Bot spawn {_playerId} EXCEPTION request, restart");
                // A failed request is retried immediately and _coroutine stays set, so DoUpdate
                // cannot schedule a duplicate request during retries.
                RequestSpawn();
            }).Done();
        }
        
        public void DoUpdate(float delta)
        {
            if (_coroutine == null
                && _gameState.PlayerStates.Find(st => st.PlayerId == _playerId) == null)
            {
                _coroutine = _runner.ExecuteAfterSeconds(RequestSpawn, 1.0f);
            }
        }

        public void Stop()
        {
            _sus.RemoveFromUpdateQueue(this);
            if (_coroutine != null)
            {
                // The coroutine is cancelled but _coroutine is not cleared. The spawner is off the
                // update queue at this point anyway.
                _runner.Stop(_coroutine);
            }
        }
        public int UpdateQueue => (int) UpdateQueues.Ai;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }

    #endregion
}
