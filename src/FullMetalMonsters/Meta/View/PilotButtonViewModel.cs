/*
 * Shows how many pilots the player owns and the price of the next pilot with its currency icon,
 * and opens the pilot-buying popup on click. While enabled, it listens for profile updates and
 * re-reads every value from the current profile and config on each one.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View {
    [Binding]
    public class PilotButtonViewModel : ViewModelMonoBehaviour {
        [Inject] private IProfileEditor                   _profileEditor;
        [Inject] private IProfileProvider                 _profileProvider;
        [Inject] private ConfigService                    _configService;
        [Inject] private IResourceFactory                 _factory;
        [Inject] private BuyingPilotPopup _buyingPilotPopup;

        [Binding]
        public int PilotCount
        {
            get { return _pilotCount; }
            set
            {
                _pilotCount = value;
                OnPropertyChanged(nameof(PilotCount));
            }
        }
        
        [Binding]
        public int Price {
            get { return _price; }
            set
            {
                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }
        
        [Binding]
        public bool HavePrice {
            get { return _havePrice; }
            set
            {
                _havePrice = value;
                OnPropertyChanged(nameof(HavePrice));
            }
        }
        
        [Binding]
        public Sprite CurrencyIcon {
            get { return _currencyIcon; }
            set
            {
                _currencyIcon = value;
                OnPropertyChanged(nameof(CurrencyIcon));
            }
        }
        
        /// <summary>
        /// Subscribes and refreshes at once, so the view is current even if the profile changed
        /// while the object was disabled.
        /// </summary>
        private void OnEnable()
        {
            _profileProvider.ProfileUpdated += UpdateView;
            UpdateView();
        }
        
        private void OnDisable() {
            _profileProvider.ProfileUpdated -= UpdateView;
        }

        private void UpdateView(PlayerProfile obj) {
            UpdateView();
        }

        /// <summary>
        /// When there is no next pilot item, only HavePrice is cleared. Price and CurrencyIcon keep
        /// their previous values.
        /// </summary>
        private void UpdateView()
        {
            PilotCount = _profileProvider.Profile.GetPilotsCount();
            var nextPilotStoreItem = _profileProvider.Profile.GetNextPilotStoreItem(_configService);
            if (nextPilotStoreItem == null)
            {
                HavePrice = false;
                return;
            }

            HavePrice = true;
            
            Price = nextPilotStoreItem.Price;
            // The currency config is looked up by the store item's currency id to get its icon
            // path.
            var currency = _configService.Get<CurrencyConfigData>(nextPilotStoreItem.PriceCurrency);
            SetCurrencyIcon(currency.IconPath);
        }

        /// <summary>
        /// Starts as the transparent placeholder until a currency sprite loads.
        /// </summary>
        private Sprite  _currencyIcon = TransparencySprite.Sprite;
        private int     _pilotCount;
        private int     _price;
        private bool    _havePrice;
        private string _currencyIconPath;

        [Binding]
        public void OnPilotButtonClick()
        {
            _buyingPilotPopup.ShowPopup();
        }

        /// <summary>
        /// Returns early when the path is unchanged, so repeated profile updates don't reload the
        /// sprite. On a new path, the icon resets to the transparent placeholder and the sprite
        /// loads asynchronously. A null or empty path keeps the placeholder.
        /// </summary>
        public void SetCurrencyIcon(string iconPath) {
            if (_currencyIconPath == iconPath)
            {
                return;
            }

            _currencyIconPath = iconPath;
            CurrencyIcon = TransparencySprite.Sprite;
            if (!string.IsNullOrEmpty(_currencyIconPath))
            {
                _factory.Instantiate<Sprite>(_currencyIconPath, TransparencySprite.Sprite).Then(sprite => CurrencyIcon = sprite);
            }
        }
    }
}
