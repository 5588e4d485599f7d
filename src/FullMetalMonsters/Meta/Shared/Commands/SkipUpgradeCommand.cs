/*
 * Finishes an item's running upgrade at once for a currency price, then reports the spend to
 * analytics when that service resolves.
 */
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class SkipUpgradeCommand : BaseProfileCommand
    {
        public string ItemId;
        public string Screen;
        public override void Apply(ExecutionContext context)
        {
            var item = PlayerProfileUtils.GetItemByUid(context.Profile, ItemId);
            var price = PlayerProfileUtils.GetSpeedupCost(context.Profile, context.Time, item);
            var upgradesConfig = PlayerProfileUtils.GetUpgradeInfo(item);
            // The price is added as a negative amount; a false result throws before the item or
            // its timers are touched.
            if (!PlayerProfileUtils.AddCurrency(context.Profile, PlayerProfileUtils.GetUpgradeInfo(item).SpeedUpFullCostCurrency, -price))
            {
                throw new System.Exception("Haven't enought " + PlayerProfileUtils.GetUpgradeInfo(item).SpeedUpFullCostCurrency);
            }

            var playerLvl = context.Profile.GetLvl();
            // If TryToResolve gives null, the null-conditional call skips analytics without
            // failing the command.
            AnalyticsDataProvider analytics = Utils.TryToResolve<AnalyticsDataProvider>();
            analytics?.OnCurrencyChanged(PlayerProfileUtils.GetUpgradeInfo(item).SpeedUpFullCostCurrency, AnalyticsDataProvider.CurrencySpentReason.skip_time, PlayerProfileUtils.GetUpgradeInfo(item).Id, -price, Screen, playerLvl);


            // The item takes the upgrade config's Id as its data id, and every timer for this item
            // uid is removed.
            item.DataId = upgradesConfig.Id;
            context.Profile.UpgradesTimers.RemoveAll(u => u.ItemUid == ItemId);
        }
    }

}
