namespace FullMetalMonsters.UI
{
    public interface IZoomInput
    {
        /// <summary>
        /// The pinch change this frame in screen widths; positive while the fingers close.
        /// </summary>
        float Delta { get; }
    }
}
