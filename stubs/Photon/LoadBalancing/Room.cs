// Stand-in for Photon's Room (ExitGames.Client.Photon.LoadBalancing): the room the client has joined; its counts are not kept.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Room
    {
        public byte PlayerCount { get; private set; }

        public byte MaxPlayers { get; private set; }
    }
}
