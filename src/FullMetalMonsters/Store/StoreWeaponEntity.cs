/*
 * Weapon store entry: binds the upgradable store entity to the weapon config and instance types
 * and exposes it as IStoreWeaponEntity, passing every constructor argument straight to the base.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Store
{
    internal class StoreWeaponEntity :
        StoreUpgradableEntityBase<StoreWeaponConfigData, WeaponConfigData, WeaponInstance>, IStoreWeaponEntity
    {
        /// <summary>
        /// hangar is null for an entry that is only offered in the store.
        /// </summary>
        public StoreWeaponEntity(WeaponInstance hangar, ConfigService config, IProfileProvider profileProvider,
            ITimeProvider timeProvider, StoreWeaponConfigData storeItem,
            Func<EntityWithPrice, string, int, string, IPromise> buyPromise,
            Func<EntityInstance, string, bool, IPromise> upgradePromise, Func<EntityInstance, string, IPromise> skipUpgradePromise,
            IInAppPurchasing purchasing) : base(hangar, config, profileProvider, timeProvider, storeItem, buyPromise,
            upgradePromise, skipUpgradePromise, purchasing)
        {
        }
    }
}
