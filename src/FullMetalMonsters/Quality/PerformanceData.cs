namespace FullMetalMonsters.Quality
{
    /// <summary>
    /// One frame's sample of a performance session.
    /// </summary>
    public class PerformanceData
    {
        public float Fps;
        public float QualityLevel;
    }
}
