// Stand-in for the profile server's SocialService: links a social identity to the calling profile and answers the linked profile and its key.
using System.Threading.Tasks;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;

namespace Servers
{
    internal class SocialServiceStandIn : SocialService.SocialServiceBase
    {
        private readonly ProfileStore _store;

        public SocialServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<AttachResponseDto> AttachIdentity(IdentityInfoDto request, ServerCallContext context)
        {
            _store.Link(request, context);
            return Task.FromResult(new AttachResponseDto());
        }

        public override Task<CredentialsInfoDto> LoadCredentials(IdentityInfoDto request, ServerCallContext context)
        {
            var linked = _store.Linked(request);
            if (linked == null)
            {
                throw ProfileStore.Refuse(StatusCode.NotFound, ErrorCode.NotFound, "No profile linked to " + request.Name + " " + request.Id);
            }
            return Task.FromResult(new CredentialsInfoDto { Secret = linked.Secret });
        }

        public override Task<IdentityInfoResponseDto> IdentityInfo(IdentityInfoDto request, ServerCallContext context)
        {
            var linked = _store.Linked(request);
            return Task.FromResult(new IdentityInfoResponseDto { Info = linked == null ? null : new ProfileInfoDto { JsonProfile = linked.Json } });
        }
    }
}
