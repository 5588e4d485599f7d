// Stand-in for the profile server's CheatsProfileService: the cheat commands, run with the game's shared commands on the stored profile.
using System.Threading.Tasks;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;

namespace Servers
{
    internal class CheatsProfileServiceStandIn : CheatsProfileService.CheatsProfileServiceBase
    {
        private readonly ProfileStore _store;

        public CheatsProfileServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<CheatAddCurrencyResponse> AddCurrency(CheatAddCurrencyRequest request, ServerCallContext context)
        {
            return _store.Apply<CheatAddCurrencyRequest, CheatAddCurrencyResponse>(new CheatAddCurrency(), request, context);
        }

        public override Task<BuyItemResponse> AddItem(BuyItemRequest request, ServerCallContext context)
        {
            return _store.Apply<BuyItemRequest, BuyItemResponse>(new CheatAddItem(), request, context);
        }

        public override Task<CheatRandomProfileResponse> RandomProfile(CheatRandomProfileRequest request, ServerCallContext context)
        {
            return _store.Apply<CheatRandomProfileRequest, CheatRandomProfileResponse>(new CheatRandomizeProfile(), request, context);
        }

        public override Task<CheatReplaceProfileResponse> ReplaceProfile(CheatReplaceProfileRequest request, ServerCallContext context)
        {
            return _store.Apply<CheatReplaceProfileRequest, CheatReplaceProfileResponse>(new CheatReplaceProfile(), request, context);
        }
    }
}
