// Stand-in for Photon's ClientState (ExitGames.Client.Photon.LoadBalancing): the states the code checks.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum ClientState
    {
        Uninitialized,
        JoinedLobby,
        Joined,
        Disconnected
    }
}
