/*
 * Wraps one in-app purchase and its offer config, and derives what the UI needs: whether the offer
 * counts as shown, and its count and time limits. The shown flag lives in an OffersData list read
 * through the settings storage.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.IAPs;

namespace FullMetalMonsters.Meta.StoreActions
{
    public class OfferInfo
    {
        private readonly ISettingsStorage _settingsStorage;
        public OfferInfo(Iap iap, OfferConfigData offerConfig, ISettingsStorage settingsStorage)
        {
            Iap = iap;
            OfferConfig = offerConfig;
            _settingsStorage = settingsStorage;
        }

        public Iap Iap { get; }
        public IAPConfigData IapConfig => Iap.Config;
        public OfferConfigData OfferConfig { get; }
        public bool WasShown
        {
            // An offer counts as shown when its NotificationPriority is below 1, its id is in the
            // stored ShownOffers list, or its id exists as a storage key of its own.
            get { return OfferConfig.NotificationPriority < 1 || PlayerPrefsUtils.Get<OffersData>(_settingsStorage).ShownOffers.Contains(OfferConfig.Id) || _settingsStorage.Has(OfferConfig.Id); }
            set
            {
                // Skipping equal values keeps duplicates out of the list; setting false only
                // removes the list entry, so offers shown by priority or by their own key still
                // read true.
                if (WasShown == value)
                    return;
                if(value)
                    PlayerPrefsUtils.Get<OffersData>(_settingsStorage).ShownOffers.Add(OfferConfig.Id);
                else
                    PlayerPrefsUtils.Get<OffersData>(_settingsStorage).ShownOffers.Remove(OfferConfig.Id);
            }
        }

        public bool IsCountLimited => OfferConfig.FilterInstance.Count.HasValue;
        public bool IsTimeLimited => OfferConfig.FilterInstance.IsTimeLimited();
        /// <summary>
        /// Without an end date, GetValueOrDefault yields DateTime.MinValue, which makes TimeLeft a
        /// large negative span.
        /// </summary>
        public TimeSpan TimeLeft => OfferConfig.FilterInstance.GetOfferEndDate().GetValueOrDefault() - DateTime.UtcNow;
        public TimeSpan Duration => OfferConfig.FilterInstance.GetOfferEndDate().GetValueOrDefault() - OfferConfig.FilterInstance.GetOfferStartDate().GetValueOrDefault();
    }
}
