/*
 * A match goal advanced by DoUpdate with a time delta and the current GameState, with IsFinished
 * reporting completion.
 */
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public interface IMatchObjective
    {
        bool IsFinished { get; }

        void DoUpdate(float delta, GameState gameState);
    }
}
