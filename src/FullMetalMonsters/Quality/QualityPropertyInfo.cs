/*
 * Names a property type, its fallback level name and the level names bounding its usable range.
 */
namespace FullMetalMonsters.Quality
{
    [System.Serializable]
    public class QualityPropertyInfo
    {
        public string TypeName;
        public string Default;
        public string MinAvailable;
        public string MaxAvailable;
    }
}
