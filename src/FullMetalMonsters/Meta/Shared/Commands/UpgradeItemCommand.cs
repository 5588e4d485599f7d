/*
 * Charges for an item upgrade and then either applies it at once or starts a timed upgrade, with
 * price and currency taken from the item's upgrade info. The spend is reported to analytics when
 * that service resolves.
 */
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class UpgradeItemCommand : BaseProfileCommand
    {
        public string ItemId;
        public int Level;
        public bool Instant;
        public string Screen;

        public override void Apply(ExecutionContext context)
        {
            var item = PlayerProfileUtils.GetItemByUid(context.Profile, ItemId);
            var upgradesConfig = PlayerProfileUtils.GetUpgradeInfo(item);

            // Instant picks the instant price and currency pair; otherwise the regular price and
            // currency are used.
            var currency = Instant ? upgradesConfig.InstantUpgradePriceCurrency : upgradesConfig.PriceCurrency;
            var price = Instant ? upgradesConfig.InstantUpgradePrice : upgradesConfig.Price;
            // A failed charge throws before analytics or the upgrade runs, so a player short of
            // currency gets no upgrade.
            if(!PlayerProfileUtils.AddCurrency(context.Profile, currency, -price))
            {
                throw new System.Exception("Haven't enought " + currency);
            }
            var playerLvl = context.Profile.GetLvl();
            AnalyticsDataProvider analytics = Utils.TryToResolve<AnalyticsDataProvider>();
            analytics?.OnCurrencyChanged(currency, AnalyticsDataProvider.CurrencySpentReason.upgrade, upgradesConfig.Id, -price, Screen, playerLvl);

            if (Instant)
            {
                PlayerProfileUtils.InstantUpgrade(context.Profile, item);
            }
            else
            {
                PlayerProfileUtils.AddUpgrade(context.Profile, context.Time, item);
            }
        }
    }

}
