using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// A monster with its weapons, one entry per weapon slot (null for an empty slot).
    /// </summary>
    [Serializable]
    public class DinoInstance : EntityInstance
    {
        public List<WeaponInstance> Weapons = new List<WeaponInstance>();

        public DinoInstance()
        {
        }

        public DinoInstance(string uid)
        {
            Uid = uid;
        }

        public DinoConfigData GetData()
        {
            return (DinoConfigData) Data;
        }

        public bool IsPurchasedByIap()
        {
            return PurchaseType == Constants.PurchaseSource.Iap;
        }
    }
}
