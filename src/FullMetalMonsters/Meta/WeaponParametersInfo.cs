/*
 * Exposes one weapon config entry as bindable properties for weapon info UI. Rarity and the
 * damage-type icon and label are looked up once from ConfigService in the constructor. Every other
 * property is read or derived from Data each time it is accessed.
 */
using FullMetalMonsters.Configs;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta
{
    [Binding]
    public class WeaponParametersInfo : IWeaponParametersInfo, IGradeInfo
    {
        public WeaponConfigData Data { get; }

        /// <summary>
        /// The config must contain a store entry for this weapon and a damage-type entry keyed by
        /// the damage type's enum name. Rarity and the damage-type fields are fixed at
        /// construction.
        /// </summary>
        public WeaponParametersInfo(WeaponConfigData data, ConfigService config)
        {
            Data = data;
            Rarity = config.GetStoreWeaponConfigDataByWeaponConfigData(data).RareLevel;
            var dmgType = config.Get<DamageTypeConfigData>(data.DamageType.ToString());
            DamageTypeIconPath = dmgType.IconPath;
            DamageTypeLid = dmgType.LidName;
        }

        [Binding]
        public string Name => Data.LidName;

        [Binding]
        public int Level => Data.Level;

        [Binding]
        public RareLevel Rarity { get; }

        [Binding]
        public string IconPath => Data.IconPath;

        /// <summary>
        /// Falls back to the normal icon when no offer icon is set.
        /// </summary>
        [Binding]
        public string OfferIconPath => Data.OfferIconPath ?? IconPath;
        
        [Binding]
        public string DamageTypeIconPath { get; }

        [Binding]
        public SlotType Slot => Data.SlotType;

        [Binding]
        public float FireRate => Data.FireRate;

        /// <summary>
        /// Time to fire the whole magazine. Single-shot example: FireRate 10 and AmmoCount 5 give
        /// 0.1 × 4 = 0.4 s. Burst example: AmmoCount 6, BurstSize 3, FireRate 10 and BurstDelay 0.5
        /// give 2 × (2/10 + 0.5) − 0.5 = 0.9 s, with the delay after the last burst taken off.
        /// </summary>
        [Binding]
        public float UnloadTime => Data.BurstSize <= 1
            ? 1f / Data.FireRate * (AmmoCount - 1)
            : AmmoCount / Data.BurstSize * ((Data.BurstSize - 1) / FireRate + Data.BurstDelay) - Data.BurstDelay;

        [Binding]
        public float ReloadingTime => Data.ReloadTime;

        [Binding]
        public float Range => Data.MaxRange;

        /// <summary>
        /// Total damage of one full magazine, counting every pellet per shot. For example, Damage
        /// 10, AmmoCount 5 and 2 pellets give 100.
        /// </summary>
        [Binding]
        public float DamageClip => Data.Damage * Data.AmmoCount * Data.ShotPelletsCount;

        [Binding]
        public int AmmoCount => Data.AmmoCount;

        [Binding]
        public bool IsLight => Data.IsLight();

        /// <summary>
        /// Every weapon is either light or heavy, since this is simply the negation of IsLight.
        /// </summary>
        [Binding]
        public bool IsHeavy => !IsLight;

        /// <summary>
        /// A weapon with no next upgrade is at its last level.
        /// </summary>
        [Binding]
        public bool IsOnLastLevel => Data.NextUpgrade == null;

        [Binding]
        public bool IsNormal => Rarity == RareLevel.Normal;

        [Binding]
        public bool IsRare => Rarity == RareLevel.Rare;

        [Binding]
        public bool IsEpic => Rarity == RareLevel.Epic;

        [Binding]
        public bool IsLegendary => Rarity == RareLevel.Legendary;

        [Binding]
        public string DamageTypeLid { get; }

        [Binding]
        public string SlotTypeLid => Data.SlotTypeLid;
    }
}
