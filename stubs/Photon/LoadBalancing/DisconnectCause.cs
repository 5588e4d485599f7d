// Stand-in for Photon's DisconnectCause (ExitGames.Client.Photon.LoadBalancing): why the client is disconnected.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public enum DisconnectCause
    {
        None,
        ExceptionOnConnect,
        Exception,
        TimeoutDisconnect,
        DisconnectByServerLogic,
        MaxCcuReached
    }
}
