namespace FullMetalMonsters.Log
{
    /// <summary>
    /// A destination for log entries.
    /// </summary>
    public interface ILogReceiver
    {
    }
}
