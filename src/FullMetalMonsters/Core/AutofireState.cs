namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Disable is the settings screen's name for None.
    /// </summary>
    public enum AutofireState
    {
        None = 0,
        Disable = None,
        Sustain = 1,
        All = 2
    }
}
