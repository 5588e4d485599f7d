namespace FullMetalMonsters.UI
{
    /// <summary>
    /// Scope of the post-match screen scene; created with it.
    /// </summary>
    public class PostMatchScreenService
    {
    }
}
