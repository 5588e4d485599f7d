using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// A weapon row: Hangar is the owned instance, or null for an offer.
    /// </summary>
    public interface IStoreWeaponEntity : IStoreEntity
    {
        WeaponInstance Hangar { get; }
        WeaponConfigData Item { get; }
        StoreWeaponConfigData StoreItem { get; }
        string CurrencyIconPath { get; }
        string CurrencyValue { get; }
        WeaponInstance GetInstance();
        bool IsSoftCurrency();
        bool IsLevelNeeded(IProfileProvider profileProvider);
    }
}
