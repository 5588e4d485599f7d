using RSG;

namespace FullMetalMonsters.Social
{
    /// <summary>
    /// A platform sign-in service (Google Play, Game Center, Facebook).
    /// </summary>
    public interface ISocialService
    {
        string Uid { get; }
        string Username { get; }
        bool IsAuthenticated { get; }
        SocialServiceIds SocialId { get; }
        bool IsAutoAuthAllow { get; }
        IPromise Authenticate();
        IPromise SignOut();
        IPromise UseAsDefault();
    }
}
