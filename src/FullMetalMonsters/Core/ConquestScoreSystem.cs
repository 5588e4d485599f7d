/*
 * Lowers team scores by the configured death penalty for each dead player whenever the simulation
 * update service calls DoUpdate. It joins that service's queue in the constructor and leaves it in
 * Dispose, so the deductions continue until Dispose runs.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class ConquestScoreSystem : IUpdatable, IDisposable
    {
        private GameState _state;
        private SimulationUpdateService _updateService;

        [Inject] private readonly DominationConfigData _cfg;

        [Inject]
        public ConquestScoreSystem(SimulationUpdateService updateService, GameState state)
        {
            _state = state;
            
            _updateService = updateService;
            _updateService.AddToUpdateQueue(this);
        }

        public void Dispose()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }

        public void DoUpdate(float delta)
        {
            foreach (var dead in _state.DeadPlayers)
            {
                // Each entry costs its team one DeathPenalty per call, so a player listed during
                // three updates costs the team 3 × DeathPenalty.
                _state.MatchState.TeamScores.Find(el => el.Key == dead.Key.TeamId).Value.Score -= _cfg.DeathPenalty;
            }
        }

        public int UpdateQueue => 10;

        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
