namespace FullMetalMonsters.Social
{
    /// <summary>
    /// The name of the value is sent to the server as the identity's kind, e.g. "GP".
    /// </summary>
    public enum SocialServiceIds
    {
        Unknown,
        GP
    }
}
