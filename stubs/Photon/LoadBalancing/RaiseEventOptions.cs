// Stand-in for Photon's RaiseEventOptions (ExitGames.Client.Photon.LoadBalancing): the code passes none.
namespace ExitGames.Client.Photon.LoadBalancing
{
    public class RaiseEventOptions
    {
    }
}
