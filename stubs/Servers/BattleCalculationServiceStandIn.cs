// Stand-in for the server's BattleCalculationService: places and rewards of a finished battle, the player's reward added to the stored profile.
using System.Linq;
using System.Threading.Tasks;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using Grpc.Core;

namespace Servers
{
    internal class BattleCalculationServiceStandIn : BattleCalculationService.BattleCalculationServiceBase
    {
        private readonly ProfileStore _store;

        public BattleCalculationServiceStandIn(ProfileStore store)
        {
            _store = store;
        }

        public override Task<CalculatedBattleResultDto> BattleFinished(BattleResultDto request, ServerCallContext context)
        {
            return Task.FromResult(_store.Run(context, stored => Calculate(request, stored)));
        }

        /// <summary>The battle's places and rewards, kept for the profile server's BattleResult; the stored player's reward is added.</summary>
        internal CalculatedBattleResultDto Calculate(BattleResultDto request, StoredProfile stored)
        {
            var profile = stored.Profile;
            var result = new CalculatedBattleResultDto
            {
                BattleId = request.BattleId,
                MapName = request.MapName,
                BattleMode = request.BattleMode,
                WinTeam = request.WinTeam
            };
            foreach (var player in request.Results)
            {
                var won = player.TeamId == request.WinTeam;
                var reward = new[]
                {
                    new CurrencyDto { CurrencyId = PlayerProfileUtils.SoftCurrencyId, Count = won ? 100 : 40 },
                    new CurrencyDto { CurrencyId = PlayerProfileUtils.PlayerExpId, Count = won ? 30 : 10 }
                };
                result.Results.Add(new CalculatedPlayerResultDto
                {
                    PlayerId = player.PlayerId,
                    Nickname = request.Bots.FirstOrDefault(b => b.BotId == player.PlayerId)?.Name ?? profile.Nickname,
                    Level = profile.GetLvl(),
                    TeamId = player.TeamId,
                    TeamPlace = 1 + request.Results.Count(o => o.TeamId == player.TeamId && o.Scores > player.Scores),
                    BattleResult = won ? BattleResult.Win : BattleResult.Loose,
                    Rewards = { new BattleRewardDto { Key = "battle", Reward = { reward } } },
                    TotalReward = { reward },
                    CapturedPoints = player.CapturedPoints,
                    TotalDamage = player.Damages.Sum(d => d.Damage),
                    TotalKills = player.TotalKills,
                    Stats = { player.Stats }
                });
                if (player.PlayerId == profile.PlayerId)
                {
                    profile.BattlesCount++;
                    foreach (var currency in reward)
                    {
                        profile.AddCurrency(currency.CurrencyId, currency.Count);
                    }
                }
            }
            _store.Battles[request.BattleId] = result;
            return result;
        }
    }
}
