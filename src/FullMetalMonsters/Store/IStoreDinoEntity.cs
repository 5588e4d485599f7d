using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// A monster row: Hangar is the owned instance, or null for an offer.
    /// </summary>
    public interface IStoreDinoEntity : IStoreEntity
    {
        DinoInstance Hangar { get; }
        DinoConfigData Item { get; }
        StoreDinoConfigData StoreItem { get; }
        string CurrencyIconPath { get; }
        string CurrencyValue { get; }
        DinoInstance GetInstance();
        bool IsSoftCurrency();
        bool IsLevelNeeded(IProfileProvider profileProvider);
    }
}
