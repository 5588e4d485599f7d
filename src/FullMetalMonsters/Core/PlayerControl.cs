/*
 * Copies one player's sampled input into its Player: finds the sampler by player id, takes the
 * sample closest to the local or simulation tick, and passes aim and movement on.
 */
using Zenject;
using System;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public abstract class PlayerControl : IDisposable
    {
        protected Player _player;

        protected InputSampler _sampler;

        [Inject] private GameState _gameState;
        [Inject] private MatchSettings _matchSettings;

        /// <summary>
        /// One static sample shared by all controls; it is overwritten whenever it is used as the
        /// fallback.
        /// </summary>
        private static Sample<InputData> _emptySample = new Sample<InputData>
        {
            Data = new InputData()
        };
        
        public void ApplyControl(bool isLocal)
        {
            _sampler = _gameState.Samplers.Find(sm => sm.Id == _player.PlayerId);
            if (_sampler == null) return;

            var inputData = _sampler.GetClosestSample(isLocal ? _gameState.LocalPlayerTick : _gameState.SimulationTick);
            if (inputData == null)
                return;
            // A remote sample more than 5 ticks behind, e.g. tick 94 at simulation tick 100, is
            // replaced by the empty sample facing and aiming straight ahead.
            if (!isLocal && inputData.SimulationTick + 5 < _gameState.SimulationTick)
            {
                inputData = _emptySample;
                inputData.Data.ViewDirection = _player.transform.forward;
                inputData.Data.AimingPosition = _player.transform.forward * 100;    
            }
            
            // Target is null when no player has the aimed id; the aim position is an offset from
            // AimPoint.
            var target = _gameState.Players.Find(pl => pl.InstanceId == inputData.Data.AimedTargetId);

            _player.AimAtTarget(target, _player.AimPoint + inputData.Data.AimingPosition, inputData.Data.IsTargetAimed);
            _player.ApplyInput(inputData.Data.MoveDirection,
                inputData.Data.ViewDirection,
                inputData.Data.Buttons,
                inputData.Data.AbilitiesData,
                true
            );
        }

        public void InjectPlayer(Player player)
        {
            _player = player;
        }

        public virtual void Dispose()
        {
            _player = null;
        }
    }
}
