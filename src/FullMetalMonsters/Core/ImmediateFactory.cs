namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Has no members.
    /// </summary>
    public class ImmediateFactory
    {
    }
}
