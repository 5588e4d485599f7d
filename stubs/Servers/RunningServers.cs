// Stand-in servers while they run: the ports they listen on, and their stop.
using System.Linq;
using System.Threading.Tasks;
using Grpc.Core;

namespace Servers
{
    public class RunningServers
    {
        private readonly Server _profile;
        private readonly Server _matchmaking;

        internal RunningServers(Server profile, Server matchmaking)
        {
            _profile = profile;
            _matchmaking = matchmaking;
        }

        public int ProfilePort => _profile.Ports.First().BoundPort;

        public int MatchmakingPort => _matchmaking.Ports.First().BoundPort;

        public void Stop()
        {
            Task.WaitAll(_profile.ShutdownAsync(), _matchmaking.ShutdownAsync());
        }
    }
}
