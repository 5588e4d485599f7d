// Stand-in for the profile server's ProfileService: the profile and each profile command, run with the game's shared commands on the stored profile.
using System.Linq;
using System.Threading.Tasks;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Shared.Commands;
using Grpc.Core;
using Newtonsoft.Json;
using static FullMetalMonsters.Meta.Protocol.CheckNicknameResponse.Types;

namespace Servers
{
    internal class ProfileServiceStandIn : ProfileService.ProfileServiceBase
    {
        // The config holds no nickname limits, so the stand-in states them.
        private const int MinNicknameLength = 3;
        private const int MaxNicknameLength = 16;
        private const string NicknameSeparators = " _-.";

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

        /// <summary>
        /// The server's check of a new nickname (the shared command leaves it to the server):
        /// its length, its characters (letters, digits and the separators), another player's name.
        /// </summary>
        public override Task<CheckNicknameResponse> CheckNickname(CheckNickNameRequest request, ServerCallContext context)
        {
            var name = request.Nickname;
            return Task.FromResult(_store.Run(context, stored => new CheckNicknameResponse
            {
                Error = name.Length < MinNicknameLength ? Error.ShortName
                    : name.Length > MaxNicknameLength ? Error.LongName
                    : !name.All(c => char.IsLetterOrDigit(c) || NicknameSeparators.IndexOf(c) >= 0) ? Error.BadSymbols
                    : _store.NicknameHeld(name, stored) ? Error.AlreadyUsed
                    : Error.Ok
            }));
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
