// Stand-in for Photon's Player (ExitGames.Client.Photon.LoadBalancing): the local player, with no actor number while not in a room.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Player
    {
        public int ID { get; private set; } = -1;
    }
}
