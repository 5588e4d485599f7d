// Stand-in for the profile server's InAppService: nothing is paid, so every purchase is refused.
using System.Threading.Tasks;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;

namespace Servers
{
    internal class InAppServiceStandIn : InAppService.InAppServiceBase
    {
        public override Task<PositionsInfoDto> Positions(PositionsInfoRequestDto request, ServerCallContext context)
        {
            return Task.FromResult(new PositionsInfoDto());
        }

        public override Task<PurchaseResponseDto> Purchase(PurchaseInfoDto request, ServerCallContext context)
        {
            throw ProfileStore.Refuse(StatusCode.PermissionDenied, ErrorCode.Restricted, "Nothing is paid: purchase " + request.IapId + " refused");
        }
    }
}
