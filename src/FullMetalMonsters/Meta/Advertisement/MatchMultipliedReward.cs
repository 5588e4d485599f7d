/*
 * Offers to raise the reward of a finished battle. Claiming asks the profile editor to increase
 * the reward for the stored battle's id. The lid button text depends on the reward type, and
 * ToString names the battle.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    /// <summary>
    /// Multiplies the reward of the match just played; the server applies the multiplier.
    /// </summary>
    class MatchMultipliedReward : BaseAdReward
    {
        private readonly CalculatedBattleResultDto _battleResult;

        public MatchMultipliedReward(CalculatedBattleResultDto battleResult, PlayerProfile profile, ConfigService config)
        {
            _battleResult = battleResult;
        }

        public override IPromise Claim(IProfileEditor profileEditor)
        {
            // Only the battle id is sent; the raised amount is not computed on the client.
            return profileEditor.IncreaseBattleReward(_battleResult.BattleId);
        }

        public override void SetRewardType(RewardType t)
        {
            // Present shows the take text id; any other type shows the watch text id.
            LidButtonText = t == RewardType.Present ? "ads_reward_match_take" : "ads_reward_match_watch";
        }

        public override string ToString()
        {
            return $"MatchMultiplied({_battleResult.BattleId})";
        }
    }
}
