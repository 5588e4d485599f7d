// Stand-in for the profile server's AdsService: the rewards of a watched ad, applied to the stored profile (the shared ad commands leave this work to the server).
using System;
using System.Linq;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;

namespace Servers
{
    internal class AdsServiceStandIn : AdsService.AdsServiceBase
    {
        private const string AdsRewardKey = "ads";

        /// <summary>
        /// The post-match screen's VIP amount of a reward (MatchResultVM.UpdateReward): this many
        /// times the reward, truncated.
        /// </summary>
        private const float VipFactor = 1.5f;

        private readonly ProfileStore _store;

        public AdsServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Raises the caller's reward of a stored battle to the VIP amounts that the post-match
        /// screen shows, once per battle, and answers the recalculated result.
        /// </summary>
        public override Task<CalculatedBattleResultDto> IncreaseBattleReward(BattleRequestDto request, ServerCallContext context)
        {
            return Task.FromResult(_store.Run(context, stored =>
            {
                if (!_store.Battles.TryGetValue(request.BattleId, out var battle))
                {
                    throw new Exception("No battle " + request.BattleId);
                }
                var player = battle.Results.FirstOrDefault(r => r.PlayerId == stored.Profile.PlayerId)
                             ?? throw new Exception("The player did not play battle " + request.BattleId);
                if (player.Rewards.Any(r => r.Key == AdsRewardKey))
                {
                    throw new Exception("The reward of battle " + request.BattleId + " is already increased");
                }
                var increase = new BattleRewardDto { Key = AdsRewardKey };
                foreach (var currency in new[] { PlayerProfileUtils.SoftCurrencyId, PlayerProfileUtils.HardCurrencyId, PlayerProfileUtils.PlayerExpId })
                {
                    var count = player.TotalReward.Where(r => r.CurrencyId == currency).Sum(r => r.Count);
                    var more = (int)(count * VipFactor) - count;
                    if (more > 0)
                    {
                        increase.Reward.Add(new CurrencyDto { CurrencyId = currency, Count = more });
                        stored.Profile.AddCurrency(currency, more);
                    }
                }
                player.Rewards.Add(increase);
                player.TotalReward.Add(increase.Reward);
                return battle;
            }));
        }

        /// <summary>
        /// Brings the item's running upgrade forward by the configured boost, for one ad token.
        /// </summary>
        public override Task<UpgradeBoostResponseDto> UpgradeBoost(UpgradeBoostRequestDto request, ServerCallContext context)
        {
            return Task.FromResult(_store.Run(context, stored =>
            {
                var timer = stored.Profile.UpgradesTimers.FirstOrDefault(t => t.ItemUid == request.ItemId)
                            ?? throw new Exception("No upgrade of " + request.ItemId + " is running");
                if (!stored.Profile.AddCurrency(PlayerProfileUtils.VideoViewsCurrency, -1))
                {
                    throw new Exception("Not enough " + PlayerProfileUtils.VideoViewsCurrency);
                }
                timer.untilStamp -= _store.Config.GetDesignInt("ADS_UpgradeBoostSeconds", 1);
                return new UpgradeBoostResponseDto();
            }));
        }
    }
}
