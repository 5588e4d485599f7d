/*
 * Ends a local free-for-all match once at most one player state remains. A single survivor's
 * PlayerId is recorded as the winner. With no states left, the match finishes without setting a
 * winner. Network matches return early.
 */
using System;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    class FreeForAllObjective : MatchObjectiveBase
    {
        public override void DoUpdate(float delta, GameState gameState)
        {
            if (_settings.MatchType == MatchType.Network)
                return;
            
            if (gameState.PlayerStates.Count <= 1)
            {
                if (gameState.PlayerStates.Count > 0)
                {
                    FinishWithWinnerTeam(gameState.PlayerStates[0].PlayerId);
                }
                else
                {
                    Finish();
                }
            }
        }
    }
}
