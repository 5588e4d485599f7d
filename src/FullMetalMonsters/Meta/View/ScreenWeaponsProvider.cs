/*
 * Builds store weapon rows for the info screens by asking the store service. A monster's fitted
 * weapons are priced one by one, with empty null slots skipped. GetWhere filters every store and
 * hangar weapon row by the caller's predicate. The filtering and pricing run lazily, only when the
 * result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Store;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// Weapon entries for the info screens, taken from the store.
    /// </summary>
    public class ScreenWeaponsProvider : IStoreScreenWeaponsProvider
    {
        private readonly IStoreService _storeService;

        public ScreenWeaponsProvider(IStoreService storeService)
        {
            _storeService = storeService;
        }

        public IEnumerable<IStoreWeaponEntity> GetDinoWeapons(IStoreDinoEntity dino)
        {
            return dino.GetInstance().Weapons.Where(weapon => weapon != null).Select(weapon => _storeService.GetPrice(weapon));
        }

        public IEnumerable<IStoreWeaponEntity> GetWhere(Func<IStoreWeaponEntity, bool> predicate)
        {
            return _storeService.GetWeaponPrices(FilterType.All).Where(predicate);
        }
    }
}
