using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// Builds profile instances from config entries, and small random helpers.
    /// </summary>
    public static class DataExtension
    {
        public static EntityInstance CreateInstance(this EntityWithId data)
        {
            string uid = null;
            return data.CreateInstance(ref uid);
        }

        /// <summary>
        /// An empty uid is replaced by a new one. Monsters get one empty weapon slot per config
        /// slot; anything but a monster or a weapon gives null.
        /// </summary>
        public static EntityInstance CreateInstance(this EntityWithId data, ref string uid)
        {
            if (string.IsNullOrEmpty(uid))
            {
                uid = Guid.NewGuid().ToString();
            }

            switch (data)
            {
                case DinoConfigData dinoData:
                    var dino = new DinoInstance(uid) {DataId = dinoData.Id, Data = dinoData};
                    dinoData.WeaponSlots.ForEach(slot => dino.Weapons.Add(null));
                    return dino;
                case WeaponConfigData weaponData:
                    return new WeaponInstance {Uid = uid, DataId = weaponData.Id, Data = weaponData};
                default:
                    return null;
            }
        }

        /// <summary>
        /// The item a store entry sells; a store monster comes with its EquippedWeapons.
        /// </summary>
        public static EntityInstance CreateInstance(this StoreItemConfigData storeItem, ConfigService config)
        {
            var instance = config.Get(storeItem.ItemId).CreateInstance();
            if (instance is DinoInstance dino && storeItem is StoreDinoConfigData storeDino && storeDino.EquippedWeapons != null)
            {
                for (var i = 0; i < storeDino.EquippedWeapons.Count && i < dino.Weapons.Count; i++)
                {
                    dino.Weapons[i] = (WeaponInstance) config.Get(storeDino.EquippedWeapons[i]).CreateInstance();
                }
            }

            return instance;
        }

        /// <summary>
        /// True with the given probability, e.g. 0.25f is true about one time in four.
        /// </summary>
        public static bool Chance(this float probability)
        {
            return UnityEngine.Random.value < probability;
        }

        public static T Random<T>(this IEnumerable<T> items)
        {
            var list = items as IList<T> ?? items.ToList();
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
