namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The root canvas of the cheat windows.
    /// </summary>
    public interface ICheatsRoot
    {
    }
}
