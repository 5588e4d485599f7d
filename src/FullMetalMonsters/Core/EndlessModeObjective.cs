/*
 * Objective for endless matches: its update is empty, so it never ends the match.
 */
namespace FullMetalMonsters.Core
{
    class EndlessModeObjective : MatchObjectiveBase
    {
        public override void DoUpdate(float delta, FullMetalMonsters.Core.Network.GameState gameState)
        {
        }
    }
    
}
