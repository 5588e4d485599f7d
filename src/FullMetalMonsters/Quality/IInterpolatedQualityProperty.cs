namespace FullMetalMonsters.Quality
{
    /// <summary>
    /// Marks a quality property whose numeric fields blend between levels instead of snapping.
    /// </summary>
    public interface IInterpolatedQualityProperty
    {
    }
}
