/*
 * Ends a local team match when team 1 or team 2 has had no player states for at least
 * TimeToWinByEmptyTeam seconds, and declares the other team the winner. For each team it keeps the
 * local tick at which the team was first seen empty, where uint.MaxValue means not empty. Seeing
 * any member resets that tick. Network matches return early.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    class TeamDeathMatchObjective : MatchObjectiveBase
    {
        [Inject] 
        private GameLogicConfig _config;

        private MatchConfigData _matchConfig;
        /// <summary>
        /// Starting at MaxValue lets the first empty update record its tick, since any tick is
        /// smaller.
        /// </summary>
        private uint _team2EmptyStart = UInt32.MaxValue;
        private uint _team1EmptyStart = UInt32.MaxValue;

        public TeamDeathMatchObjective(MatchConfigData matchConfig)
        {
            _matchConfig = matchConfig;
        }
        
        public override void DoUpdate(float delta, GameState gameState)
        {
            if (_settings.MatchType == MatchType.Network)
                return;
            
            if (gameState.PlayerStates.Find(pl => pl.TeamId == 2) == null)
            {
                if (_team2EmptyStart > gameState.LocalPlayerTick)
                {
                    _team2EmptyStart = gameState.LocalPlayerTick;
                }

                // Example: with SimulationFreq 30, a limit of 10 and an empty start at tick 600,
                // the match ends at tick 900, when (900 - 600) / 30 = 10.
                if ((gameState.LocalPlayerTick - _team2EmptyStart) / _config.SimulationFreq >=
                    _matchConfig.TimeToWinByEmptyTeam)
                {
                    FinishWithWinnerTeam(1);
                }
            }
            else
            {
                _team2EmptyStart = uint.MaxValue;
            }

            if (gameState.PlayerStates.Find(pl => pl.TeamId == 1) == null)
            {
                if (_team1EmptyStart > gameState.LocalPlayerTick)
                {
                    _team1EmptyStart = gameState.LocalPlayerTick;
                }

                if ((gameState.LocalPlayerTick - _team1EmptyStart) / _config.SimulationFreq >=
                    _matchConfig.TimeToWinByEmptyTeam)
                {
                    FinishWithWinnerTeam(2);
                }
            }
            else
            {
                _team1EmptyStart = uint.MaxValue;
            }
        }
    }
}
