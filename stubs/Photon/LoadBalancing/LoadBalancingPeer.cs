// Stand-in for Photon's LoadBalancingPeer (ExitGames.Client.Photon.LoadBalancing): the client's peer; it keeps no command log.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class LoadBalancingPeer
    {
        public string CommandLogToString()
        {
            return string.Empty;
        }
    }
}
