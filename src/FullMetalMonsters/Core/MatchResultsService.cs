using FullMetalMonsters.Meta.Ui.PostGameScreen;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Keeps the result of the last finished match for the screens that come after it.
    /// </summary>
    public class MatchResultsService
    {
        public MatchResultSave LastResult { get; private set; }

        public void SaveMatchResult(MatchResultSave result)
        {
            LastResult = result;
        }
    }
}
