using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    /// <summary>
    /// The rewards of a watched ad are applied by the server, so the profile is fetched again.
    /// </summary>
    public class ProfileHardResponseProcessor : IProfileHardResponseProcessor
    {
        public void UpgradeBoostHandler(UpgradeBoostCommand command, UpgradeBoostResponseDto response,
            ExecutionContext executionContext)
        {
            executionContext.ProfileProvider.GetProfile(false, true).Done();
        }

        public void IncreaseBattleResultHandler(IncreaseBattleRewardCommand command, CalculatedBattleResultDto response,
            ExecutionContext executionContext)
        {
            executionContext.ProfileProvider.GetProfile(false, true).Done();
        }
    }
}
