/*
 * Drives a popup that pages through bank cards for the active offers, showing arrows, currency
 * balances and currency icons. Show refreshes the card list from the offers service, selects the
 * requested offer, activates the object and returns a promise. Close resolves that promise and
 * then destroys the object. Each frame every binding except Offer is refreshed, and the current
 * card is dropped once it expires or can no longer be bought. After Show has returned its promise,
 * a back event from the signal bus closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using Promise = RSG.Promise;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class OfferScreenPopup : ViewModelMonoBehaviour
    {
        private readonly List<OfferBankCard> _offers = new List<OfferBankCard>();
        private IDisposable _busSubscription;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private AnalyticsDataProvider _analyticsDataProvider;
        private Sprite _softCurrencyIco = TransparencySprite.Sprite;
        private Sprite _hardCurrencyIco = TransparencySprite.Sprite;
        /// <summary>
        /// Offer is left out of the per-frame refresh and is raised only when the selected card
        /// changes.
        /// </summary>
        private string[] _except = new [] {nameof(Offer)};
        private int _current;
        private Promise _resolvePromise;

        private void OnDestroy()
        {
            _busSubscription.Dispose();
        }

        [Inject]
        private void InjectSignalBus(ISignalBus bus)
        {
            _busSubscription = bus.Subscribe<PopupsBackProcessEvent>(ProcessBack);
        }

        private void Update()
        {
            this.AllProperiesChange(_except);
            Offer?.Update();
            // The check runs after Offer.Update, so a card that stopped being purchasable this
            // frame is removed in the same frame.
            if (Offer != null && (Offer.IsTimeLimited && Offer.TimeLeft < TimeSpan.Zero || !Offer.CanBeBought))
            {
                // Removing at _current moves the next card into that slot; if the removed card was
                // last, Offer becomes null and the popup closes.
                _offers.RemoveAt(_current);
                if (Offer == null)
                    Close();
                else
                    OnPropertyChanged(nameof(Offer));
            }
        }

        private bool ProcessBack(PopupsBackProcessEvent ev)
        {
            // Until Show has returned a promise, the event is reported as not handled.
            if (_resolvePromise == null)
                return false;
            Close();
            return true;
        }

        public IPromise Show(OfferInfo info, bool forceShow)
        {
            // An offer already shown resolves at once without opening, unless forceShow is set.
            if (info.WasShown && !forceShow)
                return Promise.Resolved();
            // The first call rebuilds the card list so the requested offer can be found, and it
            // also marks every card as shown; the later call only refreshes bindings.
            UpdateViews(true);
            var index = _offers.FindIndex(u => u.Info == info);
            // An offer that is not among the active ones resolves at once and leaves the popup
            // hidden.
            if (index < 0)
                return Promise.Resolved();
            info.WasShown = true;
            _current = index;
            UpdateViews(false);
            this.AllProperiesChange();
            gameObject.SetActive(true);
            SendCurrentOfferInAnalytics();
            // Stays pending until Close resolves it.
            return _resolvePromise = new Promise();
        }
        
        
        private void MarkShowed(OfferInfo card)
        {
            card.WasShown = true;
            // The first display time is written only once per offer id, as the long returned by
            // ToLongTime.
            var key = PredefinedConstants.PlayerPrefs.OfferFirstTimeShown(card.OfferConfig.Id);
            if (!PlayerPrefsUtils.Storage.Has(key))
                PlayerPrefsUtils.Storage.Set(key, PlayerProfileUtils.ToLongTime(DateTime.UtcNow));
        }

        private void UpdateViews(bool updateList)
        {
            if (updateList || _offers.Count == 0)
            {
                var service = Utils.TryToResolve<IOffersService>();
                // Remembers the selected card so its position can be restored after
                // reconciliation.
                var selected = _current >= 0 && _current < _offers.Count ? _offers[_current] : null;
                var list = service.GetActiveOffers();
                _offers.RemoveAll(u => !list.Contains(u.Info));
                // Only offers without a card get a new one from the service, so existing card
                // objects and their order are kept.
                _offers.AddRange(list.Where(u => _offers.Find(vm => vm.Info == u) == null).Select(service.CreateOfferView));
                // Every card in the list is marked shown, not just the selected one.
                foreach (var offer in _offers)
                {
                    MarkShowed(offer.Info);
                }
                // If the selected card is gone, FindIndex gives -1 and Max clamps it to 0.
                // Example: a card selected at index 3 that now sits at index 1 yields _current =
                // 1.
                _current = selected != null ? Mathf.Max(_offers.FindIndex(u => u.Info == selected.Info),0) : 0;
            }
            this.AllProperiesChange();
        }

        [Inject]
        private void Load(IProfileProvider profileProvider, Core.IResourceFactory resourceFactory, ConfigService configService)
        {
            _profileProvider = profileProvider;
            resourceFactory.Instantiate<Sprite>(configService.Get<CurrencyConfigData>("ID_SOFT_CURRENCY").IconPath, TransparencySprite.Sprite)
                .Then(s => SoftCurrencyIco = s)
                .Done();
            resourceFactory.Instantiate<Sprite>(configService.Get<CurrencyConfigData>("ID_HARD_CURRENCY").IconPath, TransparencySprite.Sprite)
                .Then(s => HardCurrencyIco = s)
                .Done();
        }

        [Binding] public bool HasInfo => _current >= 0 && _current < _offers.Count;

        /// <summary>
        /// Null whenever _current is out of range, which is the case HasInfo reports as false.
        /// </summary>
        [Binding] public OfferBankCard Offer => _current < 0 || _current >= _offers.Count ? null : _offers[_current];

        [Binding] public bool IsLeftArrowVisible => _current > 0;
        [Binding] public bool IsRightArrowVisible => _current < _offers.Count - 1;
        [Binding] public int Soft => _profileProvider.Profile.GetCurrency("ID_SOFT_CURRENCY");
        [Binding] public int Hard => _profileProvider.Profile.GetCurrency("ID_HARD_CURRENCY");

        [Binding]
        public Sprite SoftCurrencyIco
        {
            get { return _softCurrencyIco; }
            set
            {
                if (Equals(value, _softCurrencyIco))
                    return;
                _softCurrencyIco = value;
                OnPropertyChanged(nameof(SoftCurrencyIco));
            }
        }

        [Binding]
        public Sprite HardCurrencyIco
        {
            get { return _hardCurrencyIco; }
            set
            {
                if (Equals(value, _hardCurrencyIco))
                    return;
                _hardCurrencyIco = value;
                OnPropertyChanged(nameof(HardCurrencyIco));
            }
        }

        [Binding]
        public void LeftArrowClicked()
        {
            // Relies on the view offering the left arrow only while IsLeftArrowVisible holds; the
            // right arrow works the same way with IsRightArrowVisible.
            _current--;
            UpdateViews(false);
            SendCurrentOfferInAnalytics();
        }

        [Binding]
        public void RightArrowClicked()
        {
            _current++;
            UpdateViews(false);
            SendCurrentOfferInAnalytics();
        }

        private void SendCurrentOfferInAnalytics()
        {
            // Indexes the list directly, so _current must be in range whenever this is called.
            _analyticsDataProvider.OnOfferShown(_offers[_current].Info);
        }

        [Binding]
        public void Close()
        {
            gameObject.SetActive(false);
            // _resolvePromise is null if Close runs without a prior Show, and the null-conditional
            // then skips the resolve.
            _resolvePromise?.Resolve();
            Destroy(gameObject);
        }
    }
}
