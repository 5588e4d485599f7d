/*
 * Base class for one named quality variant that knows how to apply itself.
 */
namespace FullMetalMonsters.Quality
{
    [System.Serializable]
    public abstract class QualityProperty
    {
        public string Name;

        public abstract void Apply();
    }
}
