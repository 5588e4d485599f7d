/*
 * Starts a performance session under one primary tag and optional extras.
 */
namespace FullMetalMonsters.Quality
{
    public interface IPerformanceAnalyzer
    {
        void StartSession(string primaryTag, params string[] tags);
    }
}
