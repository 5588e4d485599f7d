namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// Profile state kept for this run only, never saved.
    /// </summary>
    public class TemporaryProfileData
    {
        public int WinCount;
    }
}
