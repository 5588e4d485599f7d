/*
 * Offers to speed up one item's running upgrade. The item is looked up once, by the upgrade's item
 * uid, when the reward is built. Claiming passes that item to the profile editor's upgrade boost.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    /// <summary>
    /// Shortens the running upgrade of one item.
    /// </summary>
    class UpgradeSpeedUpReward : BaseAdReward
    {
        private readonly EntityInstance _item;

        public UpgradeSpeedUpReward(UpgradeInfo info, PlayerProfile profile, IResourceFactory resources, ConfigService config)
        {
            // The item is fixed at construction and is not looked up again when the reward is
            // claimed.
            _item = profile.GetItemByUid(info.ItemUid);
        }

        public override IPromise Claim(IProfileEditor profileEditor)
        {
            return profileEditor.UpgradeBoost(_item);
        }

        public override void SetRewardType(RewardType t)
        {
            // Present selects the take text id; any other type selects the watch text id.
            LidButtonText = t == RewardType.Present ? "ads_reward_upgrade_take" : "ads_reward_upgrade_watch";
        }

        public override string ToString()
        {
            return $"UpgradeSpeedUp({_item?.Uid})";
        }
    }
}
