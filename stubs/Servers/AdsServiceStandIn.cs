// Stand-in for the profile server's AdsService: no ad is watched, so the ad commands run as the shared commands do and give no reward.
using System.Threading.Tasks;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;

namespace Servers
{
    internal class AdsServiceStandIn : AdsService.AdsServiceBase
    {
        private readonly ProfileStore _store;

        public AdsServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<CalculatedBattleResultDto> IncreaseBattleReward(BattleRequestDto request, ServerCallContext context)
        {
            return _store.Apply<BattleRequestDto, CalculatedBattleResultDto>(new IncreaseBattleRewardCommand(), request, context);
        }

        public override Task<UpgradeBoostResponseDto> UpgradeBoost(UpgradeBoostRequestDto request, ServerCallContext context)
        {
            return _store.Apply<UpgradeBoostRequestDto, UpgradeBoostResponseDto>(new UpgradeBoostCommand(), request, context);
        }
    }
}
