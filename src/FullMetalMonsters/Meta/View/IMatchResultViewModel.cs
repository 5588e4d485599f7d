/*
 * Match result view model: takes a saved result, loads asynchronously, and updates from a
 * calculated battle result DTO.
 */
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using RSG;

namespace FullMetalMonsters.Meta.View
{
    public interface IMatchResultViewModel
    {
        void SetMatchResult(MatchResultSave resultSave);
        IPromise Load();
        void UpdateResult(CalculatedBattleResultDto response);
    }
}
