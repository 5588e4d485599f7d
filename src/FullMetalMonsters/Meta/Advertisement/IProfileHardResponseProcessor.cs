/*
 * Handles responses for upgrade boost and increased battle reward commands, pairing each command
 * with its response DTO and an ExecutionContext.
 */
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;

namespace FullMetalMonsters.Meta.Advertisement
{
    public interface IProfileHardResponseProcessor
    {
        void UpgradeBoostHandler(UpgradeBoostCommand command, UpgradeBoostResponseDto response, ExecutionContext executionContext);
        void IncreaseBattleResultHandler(IncreaseBattleRewardCommand command, CalculatedBattleResultDto response,
            ExecutionContext executionContext);
    }
}
