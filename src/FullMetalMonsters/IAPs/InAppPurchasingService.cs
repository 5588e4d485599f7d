/*
 * Registers every IAP config as a consumable product with the platform store and runs each
 * purchase in three steps. First the store takes the payment, tracked by a listener for that
 * purchase. Then the server is called with the store receipt and returns the items and currencies
 * to grant. Finally these are granted, the pending store purchase is confirmed and the transaction
 * is finished. Store purchase callbacks are passed to the listeners of the purchases in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using RSG;
using UnityEngine.Purchasing;

namespace FullMetalMonsters.IAPs
{
    /// <summary>
    /// Online purchasing: the platform store takes the payment, the profile server checks the
    /// receipt and answers what to grant, InAppApplyer grants it, then the purchase is confirmed.
    /// </summary>
    class InAppPurchasingService : Service, IInAppPurchasing, IStoreListener
    {
        private readonly ConfigService _config;
        private readonly InAppService.InAppServiceClient _client;
        private readonly IProtocolMetaProvider _metaProvider;
        private readonly InAppApplyer _applyer;
        private readonly Dispatcher _dispatcher;
        private readonly List<Iap> _iaps = new List<Iap>();
        private readonly List<IPurchaseListener> _listeners = new List<IPurchaseListener>();
        private IStoreController _controller;
        private Promise _initPromise;

        public InAppPurchasingService(ConfigService config, InAppService.InAppServiceClient client,
            IProtocolMetaProvider metaProvider, InAppApplyer applyer, Dispatcher dispatcher)
        {
            _config = config;
            _client = client;
            _metaProvider = metaProvider;
            _applyer = applyer;
            _dispatcher = dispatcher;
        }

        public IPromise Init()
        {
            // Calls made while initialization is running or after it is done share one promise.
            if (_initPromise != null)
                return _initPromise;
            _initPromise = new Promise();
            // The list is rebuilt here, so a retry after a failed init does not duplicate
            // products.
            _iaps.Clear();
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var config in _config.GetAll<IAPConfigData>())
            {
                _iaps.Add(new Iap(config));
                builder.AddProduct(config.Id, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
            return _initPromise;
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            // An id the store has no product for leaves that Iap with a null Product, so it stays
            // inactive.
            _iaps.ForEach(iap => iap.Product = controller.products.WithID(iap.Id));
            Begin();
            _initPromise.Resolve();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            var promise = _initPromise;
            // Clearing the promise lets the next Init start over instead of returning this
            // rejected one.
            _initPromise = null;
            promise.Reject(new Exception("In-app purchasing failed to initialize: " + error));
        }

        public IPromise Purchase(string inAppId, IList<KeyValuePair<string, object>> args)
        {
            var iap = GetIap(inAppId);
            if (!IsRunning || iap == null || !iap.IsActive)
                return Promise.Rejected(new Exception("In-app product is not available: " + inAppId));

            // With no ui_screen entry, FirstOrDefault gives a pair with a null value, so screen
            // becomes empty.
            var screen = args.FirstOrDefault(u => u.Key == "ui_screen").Value?.ToString() ?? string.Empty;
            var listener = new IapPurchaseListener(iap, _controller);
            _listeners.Add(listener);
            PurchaseResponseDto response = null;
            // An error from the server call is rethrown, which rejects the chain and skips both
            // the grant and the confirmation, leaving the store purchase pending. The listener is
            // removed whether the chain succeeds or fails.
            return listener.Start()
                .Then(() => _client.PurchaseAsync(new PurchaseInfoDto {IapId = iap.Id, Receipt = iap.Product.receipt ?? string.Empty},
                        _metaProvider.GetMetadata())
                    .Handle(_dispatcher, _client, (r, meta) => response = r, (e, meta) => throw e))
                .Then(() =>
                {
                    _applyer.ApplyItems(iap.Id, screen, response.Items, response.Currencies);
                    // Confirming only after the grant keeps the store purchase pending if granting
                    // throws.
                    _controller.ConfirmPendingPurchase(iap.Product);
                    return _applyer.FinishTransaction();
                })
                .Finally(() => _listeners.Remove(listener));
        }

        /// <summary>
        /// A copy of the listener list is walked because a finished purchase removes its listener.
        /// Any stops at the first listener that claims the event.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // Pending until the server has granted the purchase; Purchase confirms it then.
            _listeners.ToList().Any(u => u.ProcessPurchase(e));
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // As in ProcessPurchase, the walk stops at the first listener that handles the failed
            // product.
            _listeners.ToList().Any(u => u.OnPurchaseFailed(product, reason));
        }

        public Iap GetIap(string id)
        {
            return _iaps.Find(u => u.Id == id);
        }

        public IEnumerable<Iap> GetIaps(bool includeInactive)
        {
            // With includeInactive set, the internal list itself is returned, not a copy.
            return includeInactive ? _iaps : _iaps.Where(u => u.IsActive);
        }
    }
}
