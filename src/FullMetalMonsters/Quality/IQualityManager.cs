/*
 * Takes quality data as bytes with a hash string and exposes a Hash.
 */
namespace FullMetalMonsters.Quality
{
    public interface IQualityManager
    {
        string Hash { get; }
        void Load(byte[] bytes, string hash);
    }
}
