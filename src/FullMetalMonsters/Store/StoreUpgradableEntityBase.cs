/*
 * A store entry for an upgradable item that is either owned (Hangar) or only offered (Store, a
 * preview instance built from the store config). That state decides the price and what Buy does:
 * an unowned item is bought, an owned one is upgraded, and an owned one in mid-upgrade is sped up.
 * GetCurrency and CurrencyAmount report the matching price. The actions run through delegates
 * supplied by the creator.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Store
{
    internal abstract class StoreUpgradableEntityBase<TStore,TItem, TInstance> : StoreEntityBase<TStore, TItem>
        where TStore : StoreItemConfigData
        where TItem : EntityWithId
        where TInstance : EntityInstance
    {
        /// <summary>
        /// Reads the owned instance's data when there is one, else the preview's data.
        /// </summary>
        public override TItem Item => (TItem) (Hangar ?? Store).Data;
        
        public TInstance Hangar { get; private set; }
        public TInstance Store { get; private set; }
        public TInstance GetInstance() => Hangar ?? Store;
        private readonly Func<EntityWithPrice, string, int, string, IPromise> _buyPromise;
        private readonly Func<EntityInstance, string, bool, IPromise> _upgradePromise;
        private readonly Func<EntityInstance, string, IPromise> _skipUpgradePromise;

        public StoreUpgradableEntityBase(TInstance hangar, ConfigService config, IProfileProvider profileProvider, ITimeProvider timeProvider, TStore storeItem, Func<EntityWithPrice, string, int, string, IPromise> buyPromise, Func<EntityInstance, string, bool, IPromise> upgradePromise, Func<EntityInstance, string, IPromise> skipUpgradePromise, IInAppPurchasing purchasing) : base(config, profileProvider, timeProvider, storeItem, purchasing)
        {
            _buyPromise = buyPromise;
            _upgradePromise = upgradePromise;
            _skipUpgradePromise = skipUpgradePromise;
            Hangar = hangar;
            if (Hangar == null)
            {
                // Only unowned entries get a preview instance, so that Item and GetInstance still
                // have data to read.
                Store = (TInstance) storeItem.CreateInstance(Config);
            }
        }

        /// <summary>
        /// With no upgrade info, the currency is null, meaning nothing to pay. Otherwise it is the
        /// speed-up currency during an upgrade and the upgrade price currency before one.
        /// </summary>
        public override CurrencyConfigData GetCurrency()
        {
            var currencyName = StoreItem.PriceCurrency;
            if (Hangar != null)
            {
                var upgradeInfo = Hangar.GetUpgradeInfo();
                if (upgradeInfo == null)
                {
                    currencyName = null;
                }
                else
                {
                    currencyName = ProfileProvider.Profile.IsDuringUpgrade(TimeProvider, Hangar)
                        ? upgradeInfo.SpeedUpFullCostCurrency
                        : upgradeInfo.PriceCurrency;
                }
            }

            return ToCurrency(currencyName);
        }

        /// <summary>
        /// Mirrors GetCurrency: the store price when unowned, 0 without upgrade info, the upgrade
        /// price when idle, and the profile's current speed-up cost during an upgrade.
        /// </summary>
        public override int CurrencyAmount
        {
            get
            {
                if (Hangar == null)
                {
                    return base.CurrencyAmount;
                }

                var upgradeInfo = Hangar.GetUpgradeInfo();
                if (upgradeInfo == null)
                {
                    return 0;
                }

                var profile = ProfileProvider.Profile;
                if (!profile.IsDuringUpgrade(TimeProvider, Hangar))
                {
                    return upgradeInfo.Price;
                }

                return profile.GetSpeedupCost(TimeProvider, Hangar);
            }
        }

        private CurrencyConfigData ToCurrency(string id)
        {
            return string.IsNullOrEmpty(id) ? null : Config.Get<CurrencyConfigData>(id);
        }

        public override IPromise Buy(SerializableKeyValuePair<string, int> @where, string screen)
        {
            if (Hangar == null)
            {
                // Dinos are bought with host "HANGAR" and other items with an empty host, both
                // with slot -1.
                var host = typeof(TInstance) == typeof(DinoInstance) ? "HANGAR" : string.Empty;
                return _buyPromise(StoreItem, host, -1, screen);
            }

            if (!ProfileProvider.Profile.IsDuringUpgrade(TimeProvider, Hangar))
            {
                // The instant flag passed to the upgrade is true whenever the profile already has
                // any upgrade timer.
                return _upgradePromise(Hangar, screen,
                    ProfileProvider.Profile.UpgradesTimers.Any());
            }

            return _skipUpgradePromise(Hangar, screen);
        }

        public void Update(TInstance instance, TStore store)
        {
            // After the config and owner are refreshed, a preview is rebuilt from the new config
            // only when the entry is unowned and already had one.
            Update(store);
            Hangar = instance;
            if (Hangar == null && Store != null)
            {
                Store = (TInstance) store.CreateInstance(Config);
            }
        }
    }
}
