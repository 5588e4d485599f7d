/*
 * Display data for a weapon: config, name, level, rarity, icons, damage type and slot texts, fire
 * rate, unload and reload times, range, clip damage, ammo count, a light or heavy class, and
 * whether the weapon is on its last level.
 */
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta
{
    public interface IWeaponParametersInfo: IGradeInfo
    {
        WeaponConfigData Data { get; }

        string Name { get; }
        int Level { get; }
        RareLevel Rarity { get; }
        string IconPath { get; }
        string OfferIconPath { get; }
        string DamageTypeIconPath { get; }
        string DamageTypeLid { get; }
        SlotType Slot { get; }
        string SlotTypeLid { get; }

        float FireRate { get; }
        float UnloadTime { get; }
        float ReloadingTime { get; }

        float Range { get; }

        float DamageClip { get; }

        int AmmoCount { get; }

        bool IsLight { get; }
        bool IsHeavy { get; }

        bool IsOnLastLevel { get; }
    }
}
