// Stand-in for the profile server's ProfileCreateService: a new player gets the default profile of the shipped config data and a secret key.
using System.Threading.Tasks;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;

namespace Servers
{
    internal class ProfileCreateServiceStandIn : ProfileCreateService.ProfileCreateServiceBase
    {
        private readonly ProfileStore _store;

        public ProfileCreateServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<CreateProfileResponse> CreateProfile(CreateProfileRequest request, ServerCallContext context)
        {
            var stored = _store.Create();
            return Task.FromResult(new CreateProfileResponse
            {
                SecretKey = stored.Secret,
                JsonProfile = stored.Json,
                ServerTimestamp = _store.Now
            });
        }
    }
}
