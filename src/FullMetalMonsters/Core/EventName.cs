namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Analytics event names; the member names are sent as they are written.
    /// </summary>
    public enum EventName
    {
        tutorial,
        level_up
    }
}
