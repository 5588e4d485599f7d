// Stand-in for Photon's Player (ExitGames.Client.Photon.LoadBalancing): the local player, with no actor number until it joins a room.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class Player
    {
        public int ID { get; internal set; } = -1;
    }
}
