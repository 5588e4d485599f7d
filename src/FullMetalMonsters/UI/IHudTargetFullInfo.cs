namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The panel describing the aimed target.
    /// </summary>
    public interface IHudTargetFullInfo
    {
        /// <summary>
        /// Forces the panel shown or hidden; null leaves it to the target.
        /// </summary>
        bool? IsVisibleOverride { set; }
    }
}
