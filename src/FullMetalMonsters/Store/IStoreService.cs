using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Store
{
    public interface IStoreService
    {
        List<IStoreDinoEntity> GetDinoPrices(FilterType filter);
        List<IStoreWeaponEntity> GetWeaponPrices(FilterType filter);
        IStoreWeaponEntity GetPrice(WeaponInstance instance);

        /// <summary>
        /// The row of the owned monster or weapon with this uid, or null.
        /// </summary>
        IStoreEntity GetItemPriceByUid(string uid)
        {
            return (IStoreEntity) GetDinoPrices(FilterType.Hangar).FirstOrDefault(u => u.Hangar?.Uid == uid)
                   ?? GetWeaponPrices(FilterType.Hangar).FirstOrDefault(u => u.Hangar?.Uid == uid);
        }
    }
}
