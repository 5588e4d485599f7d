/*
 * Builds the store and hangar lists of dino and weapon entries from config and the player profile.
 * It routes purchases, upgrades and upgrade skips to either in-app purchasing or the profile
 * editor. Entries are cached: unowned ones per store config item and owned ones per profile
 * instance, so repeated list requests hand back the same objects, with the owned ones refreshed.
 * Each entity receives this service's Buy, Upgrade and SkipUpgrade as delegates, which is how an
 * entry's own Buy reaches the editor or the IAP layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Log;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Store
{
    internal class StoreService : IStoreService
    {
        private readonly ConfigService _config;
        private readonly IProfileEditor _profileEditor;
        private readonly IInAppPurchasing _inAppPurchasing;
        private readonly IProfileProvider _profileProvider;
        private readonly ITimeProvider _timeProvider;

        /// <summary>
        /// Caches unowned entries by store config item. _dinoInstances and the weapon dictionaries
        /// below cache owned entries by instance in the same way.
        /// </summary>
        private readonly Dictionary<StoreDinoConfigData, StoreDinoEntity> _dinoCache =
            new Dictionary<StoreDinoConfigData, StoreDinoEntity>();

        private readonly Dictionary<StoreWeaponConfigData, StoreWeaponEntity> _weaponCache =
            new Dictionary<StoreWeaponConfigData, StoreWeaponEntity>();

        private readonly Dictionary<DinoInstance, StoreDinoEntity> _dinoInstances =
            new Dictionary<DinoInstance, StoreDinoEntity>();

        private readonly Dictionary<WeaponInstance, StoreWeaponEntity> _weaponInstances =
            new Dictionary<WeaponInstance, StoreWeaponEntity>();

        public StoreService(ConfigService config, IProfileEditor profileEditor, IInAppPurchasing inAppPurchasing,
            IProfileProvider profileProvider, ITimeProvider timeProvider)
        {
            _config = config;
            _profileEditor = profileEditor;
            _inAppPurchasing = inAppPurchasing;
            _profileProvider = profileProvider;
            _timeProvider = timeProvider;
        }

        /// <summary>
        /// Returns only available items unless includeInactive is set, ordered by
        /// StoreItemComparer. The list is sorted in place.
        /// </summary>
        private IEnumerable<TStore> GetStoreItems<TStore>(bool includeInactive = false)
            where TStore : StoreItemConfigData
        {
            var ss = _config.GetAll<TStore>();
            if (!includeInactive)
            {
                ss = ss.Where(u => u.IsAvailable).ToList();
            }

            ss.Sort(new StoreItemComparer<TStore>(_config));
            return ss;
        }

        public List<IStoreDinoEntity> GetDinoPrices(FilterType filter)
        {
            // A copy of the owned dinos. Each dino is removed once it matches a store item, so
            // what remains after the loop has no entry yet.
            var unknown = new List<DinoInstance>(_profileProvider.Profile.GetDinos());
            var ss = GetStoreItems<StoreDinoConfigData>();
            var result = new List<IStoreDinoEntity>();

            foreach (var storeItem in ss)
            {
                // If item is available only for IAP
                if (!string.IsNullOrEmpty(storeItem.PriceCurrency) &&
                    _config.Get(storeItem.PriceCurrency) is IAPConfigData &&
                    (filter & FilterType.Store) != 0)
                {
                    // Reached only when the filter includes Store; with a hangar-only filter, an
                    // IAP-priced item falls through to the owned-dino matching below. The offer is
                    // listed only while the IAP product exists and is active.
                    var iap = _inAppPurchasing.GetIap(storeItem.PriceCurrency);
                    if (iap != null && iap.IsActive)
                    {
                        result.Add(Create(null, storeItem));
                    }
                }
                else
                {
                    // Takes the first owned dino that isn't bought by IAP and whose base id equals
                    // that of this item's dino config. Removing it below keeps one owned dino from
                    // matching two store items.
                    var instanceAlreadyPurchased = unknown.FirstOrDefault(u =>
                        u.GetData().BaseId == _config.Get<DinoConfigData>(storeItem.ItemId).BaseId &&
                        !u.IsPurchasedByIap());

                    if (instanceAlreadyPurchased != null)
                    {
                        unknown.Remove(instanceAlreadyPurchased);
                    }

                    // Owned matches are listed for Hangar and unmatched items for Store. With both
                    // bits set, every non-IAP item is listed once, either as owned or as an offer.
                    if (instanceAlreadyPurchased != null && ((filter & FilterType.Hangar) != 0) ||
                        instanceAlreadyPurchased == null && (filter & FilterType.Store) != 0)
                    {
                        result.Add(Create(instanceAlreadyPurchased, storeItem));
                    }
                }
            }

            if ((filter & FilterType.Hangar) == 0)
            {
                return result;
            }

            // Leftover owned dinos, such as extra copies or IAP purchases, go before the first
            // entry with the same base id, or at the end if there is none. For example, with [A,
            // B] and a leftover A2, the result is [A2, A, B].
            foreach (var instance in unknown)
            {
                var d = Create(instance,
                    _config.GetStoreDinoConfigDataByDinoInstance(instance));

                var insertIndex = result.FindIndex(u => u.Item.BaseId == d.Item.BaseId);
                if (insertIndex == -1)
                {
                    result.Add(d);
                }
                else
                {
                    result.Insert(insertIndex, d);
                }
            }

            return result;
        }

        public List<IStoreWeaponEntity> GetWeaponPrices(FilterType filter)
        {
            var unknown = new List<WeaponInstance>(_profileProvider.Profile.GetWeapons());
            var ss = GetStoreItems<StoreWeaponConfigData>();
            var result = new List<IStoreWeaponEntity>();

            foreach (var so in ss)
            {
                // Weapons are not matched to owned instances: Store lists every available store
                // weapon as unowned, and Hangar lists every owned weapon.
                if ((filter & FilterType.Store) != 0)
                {
                    result.Add(Create(null, so));
                }
            }

            if ((filter & FilterType.Hangar) != 0)
            {
                foreach (var instance in unknown)
                {
                    result.Add(Create(instance, _config.GetStoreWeaponConfigDataByWeaponInstance(instance)));
                }
            }

            return result;
        }

        public IStoreWeaponEntity GetPrice(WeaponInstance instance)
        {
            return Create(instance, _config.GetStoreWeaponConfigDataByWeaponInstance(instance));
        }

        /// <summary>
        /// Unowned entries are reused per config item as they are. Owned entries are reused per
        /// instance and refreshed through Update with the latest config.
        /// </summary>
        private StoreWeaponEntity Create(WeaponInstance instance, StoreWeaponConfigData data)
        {
            StoreWeaponEntity entity;

            if (instance == null)
            {
                if (!_weaponCache.TryGetValue(data, out entity))
                {
                    _weaponCache.Add(data,
                        entity = new StoreWeaponEntity(null, _config, _profileProvider, _timeProvider, data, Buy,
                            Upgrade,
                            SkipUpgrade, _inAppPurchasing));
                }
            }
            else
            {
                if (!_weaponInstances.TryGetValue(instance, out entity))
                {
                    _weaponInstances.Add(instance,
                        entity = new StoreWeaponEntity(instance, _config, _profileProvider, _timeProvider, data, Buy,
                            Upgrade,
                            SkipUpgrade, _inAppPurchasing));
                }
                else
                {
                    entity.Update(instance, data);
                }
            }

            return entity;
        }

        private StoreDinoEntity Create(DinoInstance instance, StoreDinoConfigData data)
        {
            StoreDinoEntity entity;

            if (instance == null)
            {
                if (!_dinoCache.TryGetValue(data, out entity))
                {
                    _dinoCache.Add(data,
                        entity = new StoreDinoEntity(null, _config, _profileProvider, _timeProvider, data, Buy,
                            Upgrade,
                            SkipUpgrade, _inAppPurchasing));
                }
            }
            else
            {
                if (!_dinoInstances.TryGetValue(instance, out entity))
                {
                    _dinoInstances.Add(instance,
                        entity = new StoreDinoEntity(instance, _config, _profileProvider, _timeProvider, data, Buy,
                            Upgrade,
                            SkipUpgrade, _inAppPurchasing));
                }
                else
                {
                    entity.Update(instance, data);
                }
            }

            return entity;
        }

        /// <summary>
        /// IAP-priced items go through in-app purchasing, with host, slot and screen as named
        /// pairs. All other items go to the profile editor, whose argument order puts screen before
        /// slot.
        /// </summary>
        private IPromise Buy(EntityWithPrice configData, string host, int slot, string screen)
        {
            if (!IsInApp(configData))
            {
                return _profileEditor.BuyItem(configData, host, screen, slot);
            }

            return _inAppPurchasing.Purchase(
                configData.PriceCurrency,
                new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("host_id", host),
                    new KeyValuePair<string, object>("host_slot_index", slot),
                    new KeyValuePair<string, object>("ui_screen", screen)
                }
            );
        }

        private IPromise Upgrade(EntityInstance instance, string screen, bool instant)
        {
            return _profileEditor.Upgrade(instance, instant, screen);
        }

        private IPromise SkipUpgrade(EntityInstance instance, string screen)
        {
            return _profileEditor.SkipUpgrade(instance, screen);
        }

        /// <summary>
        /// True when the item has a price currency whose config is an IAPConfigData.
        /// </summary>
        private bool IsInApp(EntityWithPrice e)
        {
            return !string.IsNullOrEmpty(e.PriceCurrency) && _config.Get<CurrencyConfigData>(e.PriceCurrency) is IAPConfigData;
        }
    }
}
