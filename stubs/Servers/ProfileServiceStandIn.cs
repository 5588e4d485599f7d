// Stand-in for the profile server's ProfileService: the profile and each profile command, run with the game's shared commands on the stored profile.
using System.Threading.Tasks;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;
using Newtonsoft.Json;

namespace Servers
{
    internal class ProfileServiceStandIn : ProfileService.ProfileServiceBase
    {
        private readonly ProfileStore _store;

        public ProfileServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<GetProfileResponse> GetProfile(GetProfileRequest request, ServerCallContext context)
        {
            return Task.FromResult(_store.Run(context,
                stored => new GetProfileResponse { JsonProfile = stored.Json, ServerTimestamp = _store.Now }));
        }

        public override async Task<BuyItemResponse> BuyItem(BuyItemRequest request, ServerCallContext context)
        {
            // The response takes the command's ItemJson, which protobuf refuses as null.
            var command = new BuyItemCommand { ItemJson = string.Empty };
            var response = await _store.Apply<BuyItemRequest, BuyItemResponse>(command, request, context);
            // The client replays the purchase with the item the server made, so both hold the same uid.
            if (command.UidItem != null)
            {
                response.ItemJson = _store.Run(context,
                    stored => JsonConvert.SerializeObject(new[] { stored.Profile.GetItemByUid(command.UidItem) }));
            }
            return response;
        }

        public override Task<ChangeDinoResponse> ChangeDino(ChangeDinoRequest request, ServerCallContext context)
        {
            return _store.Apply<ChangeDinoRequest, ChangeDinoResponse>(new ChangeDinoCommand(), request, context);
        }

        public override Task<ChangeNicknameResponse> ChangeNickname(ChangeNicknameRequest request, ServerCallContext context)
        {
            return _store.Apply<ChangeNicknameRequest, ChangeNicknameResponse>(new ChangeNicknameCommand(), request, context);
        }

        public override Task<CheckNicknameResponse> CheckNickname(CheckNickNameRequest request, ServerCallContext context)
        {
            return _store.Apply<CheckNickNameRequest, CheckNicknameResponse>(new CheckNicknameCommand(), request, context);
        }

        public override Task<EquipWeaponResponse> EquipWeapon(EquipWeaponRequest request, ServerCallContext context)
        {
            return _store.Apply<EquipWeaponRequest, EquipWeaponResponse>(new EquipWeaponCommand(), request, context);
        }

        public override Task<UnequipWeaponResponse> UnequipWeapon(UnequipWeaponRequest request, ServerCallContext context)
        {
            return _store.Apply<UnequipWeaponRequest, UnequipWeaponResponse>(new UnequipWeaponCommand(), request, context);
        }

        public override Task<UpgradeItemResponse> UpgradeItem(UpgradeItemRequest request, ServerCallContext context)
        {
            return _store.Apply<UpgradeItemRequest, UpgradeItemResponse>(new UpgradeItemCommand(), request, context);
        }

        public override Task<SkipUpgradeResponse> SkipUpgrade(SkipUpgradeRequest request, ServerCallContext context)
        {
            return _store.Apply<SkipUpgradeRequest, SkipUpgradeResponse>(new SkipUpgradeCommand(), request, context);
        }

        public override Task<CalculatedBattleResultDto> BattleResult(BattleRequestDto request, ServerCallContext context)
        {
            return Task.FromResult(_store.Run(context, stored => _store.Battles[request.BattleId]));
        }
    }
}
