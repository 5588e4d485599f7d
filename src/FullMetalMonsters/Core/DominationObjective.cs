/*
 * Ends a local Domination match once any team's score in TeamScores drops to zero or below, after
 * first running the inherited empty-team checks. The winner is the first other team found in the
 * list. Network matches return early and are never ended here.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    class DominationObjective : TeamDeathMatchObjective
    {
        [Inject] private DominationConfigData _configData;
        
        public override void DoUpdate(float delta, GameState gameState)
        {
            if (_settings.MatchType == MatchType.Network)
                return;
            
            base.DoUpdate(delta, gameState);
            foreach (var pair in gameState.MatchState.TeamScores)
            {
                if (pair.Value.Score <= 0)
                {
                    FinishWithWinnerTeam(gameState.MatchState.TeamScores.Find(team => team.Key != pair.Key).Key);
                    return;
                }
            }
        }
        
        public DominationObjective(MatchConfigData matchConfig) : base(matchConfig)
        {
        }
    }
}
