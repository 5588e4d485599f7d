/*
 * Holds a store entry and derives the row's price display and affordability from it. GetCurrency
 * resolves the entry's PriceCurrency id through the config service. HasEnoughCurrency,
 * CurrencyIconPath, CurrencyValue and IsSoftCurrency all go through GetCurrency, so a subclass
 * that overrides it or CurrencyAmount changes every one of them. Subclasses can call Update to
 * swap the entry in place.
 */
using System.Globalization;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// A store row priced by its store entry; an entry priced in an in-app product shows the
    /// product's price and is always affordable (the platform store takes the payment).
    /// </summary>
    internal abstract class StoreEntityBase<TStore, TItem>
        where TStore : StoreItemConfigData
        where TItem : EntityWithId
    {
        private readonly IInAppPurchasing _purchasing;

        protected ConfigService Config { get; }
        protected IProfileProvider ProfileProvider { get; }
        protected ITimeProvider TimeProvider { get; }

        public TStore StoreItem { get; private set; }
        public abstract TItem Item { get; }

        protected StoreEntityBase(ConfigService config, IProfileProvider profileProvider, ITimeProvider timeProvider,
            TStore storeItem, IInAppPurchasing purchasing)
        {
            Config = config;
            ProfileProvider = profileProvider;
            TimeProvider = timeProvider;
            StoreItem = storeItem;
            _purchasing = purchasing;
        }

        public virtual CurrencyConfigData GetCurrency()
        {
            // An empty or null PriceCurrency means there is nothing to pay for, so this returns
            // null, and every consumer below handles that case.
            return string.IsNullOrEmpty(StoreItem.PriceCurrency) ? null : Config.Get<CurrencyConfigData>(StoreItem.PriceCurrency);
        }

        public virtual int CurrencyAmount => StoreItem.Price;

        public bool HasEnoughCurrency
        {
            get
            {
                var currency = GetCurrency();
                // A row with no currency counts as unaffordable, not as free.
                if (currency == null)
                    return false;
                // Example: a soft price of 500 against 480 in the profile gives false, while any
                // in-app product currency gives true without checking a balance.
                return currency is IAPConfigData || ProfileProvider.Profile.GetCurrency(currency.Id) >= CurrencyAmount;
            }
        }

        public string CurrencyIconPath
        {
            get
            {
                var currency = GetCurrency();
                // In-app products and unpriced rows get no icon.
                return currency == null || currency is IAPConfigData ? null : currency.GetSmallIcon(CurrencyAmount);
            }
        }

        public string CurrencyValue
        {
            get
            {
                var currency = GetCurrency();
                if (currency is IAPConfigData iapConfig)
                {
                    var iap = _purchasing.GetIap(iapConfig.Id);
                    // Prefers the platform's localized price; if the product is unknown or that
                    // gives null, it falls back to Cents, so 199 becomes "1.99" with an invariant
                    // dot.
                    return (iap == null ? null : Utils.GetLocalizedPrice(iap))
                           ?? (iapConfig.Cents * 0.01f).ToString("F2", CultureInfo.InvariantCulture);
                }

                // An unpriced row shows an empty string, not zero.
                return currency == null ? string.Empty : CurrencyAmount.ToString();
            }
        }

        public bool IsSoftCurrency()
        {
            return GetCurrency()?.Id == PlayerProfileUtils.SoftCurrencyId;
        }

        public bool IsLevelNeeded(IProfileProvider profileProvider)
        {
            // Uses the profile passed in, not ProfileProvider; a level equal to the requirement
            // passes.
            return profileProvider.Profile.GetLvl() < StoreItem.RequiredLevelForPurchase;
        }

        public abstract IPromise Buy(SerializableKeyValuePair<string, int> @where, string screen);

        protected void Update(TStore storeItem)
        {
            StoreItem = storeItem;
        }
    }
}
