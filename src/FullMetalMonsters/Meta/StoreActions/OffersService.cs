/*
 * Maintains the list of offers that can be sold right now and carries out their purchases.
 * UpdateReferences reconciles the shared list with the offer configs and keeps only offers that
 * are active, available to the profile and tied to an active in-app product. It then sorts the
 * list by notification priority. It runs at construction and on every GetActiveOffers call, and
 * callers get the same list object each time. BuyOffer runs the store purchase under the loading
 * view, then records analytics and a notification before settling its own promise.
 */
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.Ui;
using RSG;

namespace FullMetalMonsters.Meta.StoreActions
{
    class OffersService : IOffersService
    {
        private class OfferComparer : IComparer<OfferInfo>
        {
            public int Compare(OfferInfo x, OfferInfo y)
            {
                // Lower NotificationPriority sorts first; example: priorities 2 and 5 give -3, so
                // the priority-2 offer comes first.
                return x.OfferConfig.NotificationPriority - y.OfferConfig.NotificationPriority;
            }
        }

        /// <summary>
        /// The same instance is returned to every caller, so view models holding it see later
        /// reconciliations.
        /// </summary>
        private readonly List<OfferInfo> _activeOffers = new List<OfferInfo>();
        private readonly IInAppPurchasing _inapps;
        private readonly IResourceFactory _factory;
        private readonly IProfileProvider _profileProvider;
        private readonly ISettingsStorage _settingsStorage;
        private readonly ConfigService _config;
        private readonly LoadingViewModel _loading;
        private readonly AnalyticsDataProvider _analyticsDataProvider;

        public OffersService(
            IInAppPurchasing inapps, 
            IResourceFactory factory, 
            IProfileProvider profileProvider,
            ISettingsStorage settingsStorage, 
            ConfigService config,
            LoadingViewModel loading,
            INotificationService notifications,
            AnalyticsDataProvider analyticsDataProvider)
        {
            _inapps = inapps;
            _factory = factory;
            _profileProvider = profileProvider;
            _settingsStorage = settingsStorage;
            _config = config;
            _loading = loading;
            _notifications = notifications;
            _analyticsDataProvider = analyticsDataProvider;
            UpdateReferences();
        }

        private INotificationService _notifications;

        public List<OfferInfo> GetActiveOffers()
        {
            // Recomputed on each call, so offers that become available or expire show up without a
            // separate refresh.
            UpdateReferences();
            return _activeOffers;
        }

        public OfferBankCard CreateOfferView(OfferInfo info)
        {
            return new OfferBankCard(info,_factory, _config, _profileProvider,() => BuyOffer(info));
        }

        public IPromise BuyOffer(OfferInfo info)
        {
            var promise = new Promise();
            // The inner chain is passed to ExecuteWithLoading, while the caller gets the outer
            // promise, which is settled at the chain's end; a failure in the purchase, analytics
            // or notification step rejects it.
            _loading.ExecuteWithLoading(() =>
            {
                var purchasePromise = _inapps.Purchase(info.Iap.Id, new List<KeyValuePair<string, object>>() {new KeyValuePair<string, object>("ui_screen", "OfferPopup"), new KeyValuePair<string, object>("IapOfferId", info.OfferConfig.Id) });
                return purchasePromise
                    .Then(() => _analyticsDataProvider.OnOfferBought(info))
                    .Then(() => _notifications.OfferBought(info.OfferConfig))
                    .Then(promise.Resolve, promise.Reject);
            });
            return promise;
        }

        private void UpdateReferences()
        {
            // While the store is not running, the list is left unchanged, so it can be empty or
            // outdated until the store starts.
            if (!_inapps.IsRunning)
                return;
            var activeOffersConfigs = _config.GetAll<OfferConfigData>()
                .Where(data => data.IsActive && data.IsAvailable(_profileProvider.Profile))
                .Where(data => _inapps.GetIap(data.IapId)?.IsActive ?? false)
                .ToList();
            // Reconciling keeps existing OfferInfo objects, because the view models match offers
            // by reference through Contains and ==.
            _activeOffers.RemoveAll(o => !activeOffersConfigs.Contains(o.OfferConfig));
            _activeOffers.AddRange(activeOffersConfigs.Where(u => _activeOffers.Find(info => info.OfferConfig == u) == null).Select(data => new OfferInfo(_inapps.GetIap(data.IapId), data, _settingsStorage)));
            // List.Sort is not stable, so offers with equal priority may change their relative
            // order between calls.
            _activeOffers.Sort(new OfferComparer());
        }
    }
}
