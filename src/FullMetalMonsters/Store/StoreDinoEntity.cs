/*
 * Fixes the upgradable store base to monster types: a DinoInstance as the owned item,
 * DinoConfigData as the item and StoreDinoConfigData as the entry. It passes every dependency and
 * the buy, upgrade and skip-upgrade callbacks straight to the base constructor. It adds no members
 * of its own, so any change to behaviour belongs in the base.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// Monster row; all the behaviour comes from the upgradable base.
    /// </summary>
    internal class StoreDinoEntity :
        StoreUpgradableEntityBase<StoreDinoConfigData, DinoConfigData, DinoInstance>, IStoreDinoEntity
    {
        public StoreDinoEntity(DinoInstance hangar, ConfigService config, IProfileProvider profileProvider,
            ITimeProvider timeProvider, StoreDinoConfigData storeItem,
            Func<EntityWithPrice, string, int, string, IPromise> buyPromise,
            Func<EntityInstance, string, bool, IPromise> upgradePromise, Func<EntityInstance, string, IPromise> skipUpgradePromise,
            IInAppPurchasing purchasing) : base(hangar, config, profileProvider, timeProvider, storeItem, buyPromise,
            upgradePromise, skipUpgradePromise, purchasing)
        {
        }
    }
}
