namespace FullMetalMonsters
{
    /// <summary>
    /// Where the AppsFlyer tracker callbacks write their messages.
    /// </summary>
    public interface IAppsFlyerLog
    {
    }
}
