using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// The synchronised state of one weapon slot. The config is not sent; receivers set it again
    /// from the monster's equipment.
    /// </summary>
    [Serializable]
    public class WeaponState
    {
        public byte AmmoLeft;
        public float RechargeState;
        [NonSerialized]
        public WeaponConfigData WeaponConfig;
    }
}
