using System;
using System.Collections.Generic;
using FullMetalMonsters.Store;

namespace FullMetalMonsters.Meta.View
{
    public interface IStoreScreenWeaponsProvider
    {
        /// <summary>
        /// The weapons a monster comes with.
        /// </summary>
        IEnumerable<IStoreWeaponEntity> GetDinoWeapons(IStoreDinoEntity dino);

        /// <summary>
        /// Store offers and owned weapons that match.
        /// </summary>
        IEnumerable<IStoreWeaponEntity> GetWhere(Func<IStoreWeaponEntity, bool> predicate);
    }
}
