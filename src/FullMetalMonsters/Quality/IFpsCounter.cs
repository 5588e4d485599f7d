/*
 * Exposes a current frames-per-second reading as a read-only float.
 */
namespace FullMetalMonsters.Quality
{
    public interface IFpsCounter
    {
        float Fps { get; }
    }
}
