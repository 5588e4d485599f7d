using RSG;

namespace FullMetalMonsters.Social
{
    /// <summary>
    /// Links the player's profile to a signed-in social account.
    /// </summary>
    public interface ISocialConnection
    {
        bool IsConnected { get; }
        string Username { get; }
        IPromise Connect(ISocialService socialService);
        IPromise SignOut(ISocialService socialService);
    }
}
