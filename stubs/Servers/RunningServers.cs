// Stand-in servers while they run: the ports they listen on, and their stop.
using System.Linq;
using System.Threading.Tasks;
using ExitGames.Client.Photon.LoadBalancing;
using Grpc.Core;

namespace Servers
{
    public class RunningServers
    {
        private readonly Server _profile;
        private readonly Server _matchmaking;
        private readonly RoomServerStandIn _rooms;

        internal RunningServers(Server profile, Server matchmaking, RoomServerStandIn rooms)
        {
            _profile = profile;
            _matchmaking = matchmaking;
            _rooms = rooms;
        }

        public int ProfilePort => _profile.Ports.First().BoundPort;

        public int MatchmakingPort => _matchmaking.Ports.First().BoundPort;

        public void Stop()
        {
            RoomHost.Listen(_rooms.Address, null);
            Task.WaitAll(_profile.ShutdownAsync(), _matchmaking.ShutdownAsync());
        }
    }
}
