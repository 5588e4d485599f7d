/*
 * Bank screen view model that fills one bindable Cards list for the selected tab. Show(tab) clears
 * and rebuilds the list. The offers tab takes its cards from the offers service. The soft and hard
 * tabs take video-ad cards first, then active, visible in-app products of the matching category.
 * Card clicks run purchases or ad rewards under the loading view model. UpdateProfile refreshes
 * every card's bindings, and Update drops expired time-limited offers each frame while the offers
 * tab is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.IAPs;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Services;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class BankScreen : BaseScreenUiViewModel, IScreenUi, IProfileObserver
    {
        [Inject]
        private LoadingViewModel _loading;

        [Inject]
        private IInAppPurchasing _inapps;

        [Inject]
        private IResourceFactory _factory;

        [Inject]
        private IOffersService _offers;

        [Inject]
        private IAdManager _adsManager;
        
        [Inject]
        private AnalyticsDataProvider _analyticsDataProvider;

        private BankTab _currentTab;

        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.BankScreen;
        public bool ShowDino => false;
        public bool IsBattleAvailable => false;

        public override void Show()
        {
            // On the first show the tab is BankTab.UnKnown, so the soft tab is built; later shows
            // keep whichever tab was last selected.
            if (_currentTab == BankTab.UnKnown)
                Show(BankTab.Soft);
            
            base.Show();
        }

        [Binding]
        public bool IsSilverTab => _currentTab == BankTab.Soft;
        
        [Binding]
        public bool IsGoldTab => _currentTab == BankTab.Hard;
        
        [Binding]
        public bool IsOfferTab => _currentTab == BankTab.Offers;

        [Binding]
        public ObservableList<ViewModel> Cards { get; } = new ObservableList<ViewModel>();

        [Binding]
        public void SwitchSilver()
        {
            Show(BankTab.Soft);
        }
        [Binding]
        public void SwitchGold()
        {
            Show(BankTab.Hard);
        }
        
        [Binding]
        public void SwitchOffers()
        {
            Show(BankTab.Offers);
        }

        public void Show(BankTab tab)
        {
            // Selecting the current tab again returns at once, without rebuilding cards or raising
            // property changes.
            if (_currentTab == tab)
                return;

            Cards.Clear();
            _currentTab = tab;

            if (_currentTab == BankTab.Offers)
            {
                ShowOffers();
                // The offers tab lists only offers and skips the ad and in-app passes below.
                return;
            }

            if (_currentTab == BankTab.Soft || _currentTab == BankTab.Hard)
            {
                // Soft maps to "ID_SOFT_CURRENCY" with FreeCurrencySoft, and Hard to
                // "ID_HARD_CURRENCY" with FreeCurrencyGold. Video-ad cards are added before in-app
                // cards, so they appear first.
                var currentId = _currentTab == BankTab.Soft ? "ID_SOFT_CURRENCY" : "ID_HARD_CURRENCY";
                var videoAds = _adsManager.GetCurrencyAds(currentId);
                var placement = _currentTab == BankTab.Soft
                    ? Placements.FreeCurrencySoft
                    : Placements.FreeCurrencyGold;
                foreach(var cfg in videoAds)
                    Cards.Add(
                        new VideoAdBankCard(cfg, _adsManager, _factory, () => OnClickVideoAd(cfg), placement));
            }

            var iaps = _inapps.GetIaps(false);

            foreach (var iap in iaps)
            {
                // Null, inactive and hidden products produce no card.
                if (iap == null || !iap.IsActive || !iap.Config.Visible)
                    continue;

                var category = iap.Config;
                // The when guards add a card only if the product category matches the tab; a
                // soft-currency product on the hard tab matches no case and is skipped.
                switch (_currentTab)
                {
                    case BankTab.UnKnown:
                    case BankTab.Offers:
                        break;
                    case BankTab.Soft when category.Category == ProductCategory.SoftCurrency:
                        // Count is the sum of all currency entry values. The price uses the
                        // localized price when there is one, otherwise Cents * 0.01 with two
                        // decimals: 199 cents gives "1.99", with the current culture's separator.
                        Cards.Add(new SilverBankCard(category.Currency.Sum(u => u.Value), category.LidName, 0, category.IconPath, Utils.GetLocalizedPrice(iap) ?? (category.Cents * 0.01f).ToString("F2"), _factory, () => OnClickCurrency(iap)));
                        break;
                    case BankTab.Hard when category.Category == ProductCategory.HardCurrency:
                        Cards.Add(new GoldBankCard(category.Currency.Sum(u => u.Value), category.LidName, 0, category.IconPath, Utils.GetLocalizedPrice(iap) ?? (category.Cents * 0.01f).ToString("F2"), _factory, () => OnClickCurrency(iap)));
                        break;
                }
            }

            // Raises changes for every bound property, including the IsSilverTab, IsGoldTab and
            // IsOfferTab flags.
            this.AllProperiesChange();
        }

        private void ShowOffers()
        {
            var offers = _offers.GetActiveOffers();
            foreach (var offer in offers)
            {
                Cards.Add(_offers.CreateOfferView(offer));
                // Reports each offer as shown every time the offers tab is rebuilt.
                _analyticsDataProvider.OnOfferShown(offer);
            }
        }

        private void OnClickCurrency(Iap iap)
        {
            // The purchase is tagged with a "ui_screen" entry holding this screen's id.
            _loading.ExecuteWithLoading(() => _inapps.Purchase(iap.Id, new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>("ui_screen", ScreenId) }));
        }

        private void OnClickVideoAd(StoreCurrencyConfigData cfg)
        {
            _loading.ExecuteWithLoading(() => _adsManager.TakeFreeCurrency(cfg));
        }

        public void UpdateProfile()
        {
            // Raising every card's property changes lets derived values, such as a video card's
            // availability, be read again after the profile changes.
            foreach (var card in Cards)
                card.AllProperiesChange();
        }

        private void Update()
        {
            if (_currentTab == BankTab.Offers)
            {
                // The index advances only when no card is removed. After RemoveAt the next card
                // shifts into slot i and must be checked in place: with [X, expired Y, Z], Y is
                // removed at i = 1 and Z is checked at i = 1.
                for (var i = 0; i < Cards.Count;)
                {
                    var card = Cards[i];

                    if (card is OfferBankCard offerBankCard)
                    {
                        offerBankCard.Update();
                        // A card is removed only if it is time-limited and its TimeLeft is
                        // negative after Update refreshed it.
                        if (offerBankCard.IsTimeLimited && offerBankCard.TimeLeft < TimeSpan.Zero)
                        {
                            Cards.RemoveAt(i);
                            continue;
                        }
                    }

                    ++i;
                }
            }
        }
    }
}
