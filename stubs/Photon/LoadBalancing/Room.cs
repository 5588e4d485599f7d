// Stand-in for Photon's Room (ExitGames.Client.Photon.LoadBalancing): a joined room; never produced, as no server is reached.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Room
    {
        public byte PlayerCount { get; private set; }

        public byte MaxPlayers { get; private set; }
    }
}
