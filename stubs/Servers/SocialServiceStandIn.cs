// Stand-in for the profile server's SocialService: no player is signed in to a social account, so none is linked.
using System.Threading.Tasks;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;

namespace Servers
{
    internal class SocialServiceStandIn : SocialService.SocialServiceBase
    {
        public override Task<AttachResponseDto> AttachIdentity(IdentityInfoDto request, ServerCallContext context)
        {
            throw ProfileStore.Refuse(StatusCode.Unauthenticated, ErrorCode.Restricted, "Not signed in");
        }

        public override Task<CredentialsInfoDto> LoadCredentials(IdentityInfoDto request, ServerCallContext context)
        {
            throw ProfileStore.Refuse(StatusCode.Unauthenticated, ErrorCode.Restricted, "Not signed in");
        }

        public override Task<IdentityInfoResponseDto> IdentityInfo(IdentityInfoDto request, ServerCallContext context)
        {
            return Task.FromResult(new IdentityInfoResponseDto());
        }
    }
}
