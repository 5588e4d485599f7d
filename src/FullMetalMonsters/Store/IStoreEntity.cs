using FullMetalMonsters.Configs;
using RSG;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// Something the player can pay for: an offer to buy, or the next step of an owned item.
    /// </summary>
    public interface IStoreEntity
    {
        bool HasEnoughCurrency { get; }
        /// <summary>
        /// Null when there is nothing left to pay for.
        /// </summary>
        CurrencyConfigData GetCurrency();
        IPromise Buy(SerializableKeyValuePair<string, int> @where, string screen);
    }
}
