/*
 * Keeps the header's player panel in step with the current profile: nickname, level, experience,
 * both currency balances with their icons, and progress toward the next level. Setup subscribes to
 * the provider's ProfileUpdated event. OnEnable pulls the current profile once, and OnDestroy
 * removes the subscription. Each bound property raises a change notification only when its value
 * differs, so a repeated update with equal values triggers no rebinding. Currency icons load
 * asynchronously through the resource factory. Click handlers forward to the meta UI view model,
 * which opens the bank or the profile screen.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Popups;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;
using Object = System.Object;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class HeaderPlayerInfoViewModel : ViewModelMonoBehaviour
    {
        [Inject]
        IProfileEditor _editor;

        [Inject]
        private LoadingViewModel _loadingViewModel;

        [Inject] 
        private IResourceFactory _factory;

        [Inject] 
        private ConfigService _configService;

        [Inject]
        private IGeneralPopupService _popupService;

        [Inject]
        private MetaUIViewModel _metaUiViewModel;

        /// <summary>
        /// Assigned in Setup rather than by field injection; OnEnable and OnDestroy both
        /// dereference it, so Setup must have run before either.
        /// </summary>
        private IProfileProvider _profileProvider;

        /// <summary>
        /// Last requested icon paths; the icon setters compare against them so that the same sprite
        /// is not loaded again on every profile update.
        /// </summary>
        private string _softCurrencyIcoPath;
        private string _hardCurrencyIcoPath;

        private string _nickname;

        private int _level;
        private int _exp;
        private float _expProgress;

        private int _soft;
        private int _hard;

        private bool _isPremium;

        private bool _showProfile;

        /// <summary>
        /// Both icons start as the transparent sprite, so the bound images show nothing until a
        /// loaded sprite is assigned.
        /// </summary>
        private Sprite _softCurrencyIco      = TransparencySprite.Sprite;
        private Sprite _hardCurrencyIco      = TransparencySprite.Sprite;
        private string _description;

        [Binding] public Sprite SoftCurrencyIco
        {
            get => _softCurrencyIco;
            set
            {
                if(Equals(value, _softCurrencyIco)) return;

                _softCurrencyIco = value;
                OnPropertyChanged();
            }
        }

        [Binding] public Sprite HardCurrencyIco
        {
            get => _hardCurrencyIco;
            set
            {
                if(Equals(value, _hardCurrencyIco)) return;

                _hardCurrencyIco = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void OnSoftClick()
        {
            _metaUiViewModel.ShowBank(BankTab.Soft);
        }

        [Binding]
        public void OnHardClick()
        {
            _metaUiViewModel.ShowBank(BankTab.Hard);
        }

        /// <summary>
        /// No nickname is edited here; this opens the same profile screen as OnProfileClick.
        /// </summary>
        [Binding]
        public void ChangeNickname()
        {
            OnProfileClick();
        }

        [Binding]
        public void OnProfileClick()
        {
            _metaUiViewModel.OpenUserProfileScreen();
        }

        [Binding]
        public float ExpProgress
        {
            get => _expProgress;
            set
            {
                // Exact float comparison, so only an identical value suppresses the notification.
                if (value.Equals(_expProgress)) return;
                _expProgress = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowProfile
        {
            get => _showProfile;
            set
            {
                if (_showProfile == value) return;
                _showProfile = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Nickname
        {
            get => _nickname;
            set
            {
                if (_nickname == value) return;
                _nickname = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int Level
        {
            get => _level;
            set
            {
                if (_level == value) return;
                _level = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int Exp
        {
            get => _exp;
            set
            {
                if (_exp == value) return;
                _exp = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int Soft
        {
            get => _soft;
            set
            {
                if (_soft == value) return;
                _soft = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int Hard
        {
            get => _hard;
            set
            {
                if (_hard == value) return;
                _hard = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsPremium
        {
            get => _isPremium;
            set
            {
                if (_isPremium == value) return;
                _isPremium = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Subscription made here is removed in OnDestroy, so a destroyed header stops receiving
        /// profile updates.
        /// </summary>
        [Inject]
        public void Setup(IProfileProvider profile, ConfigService configService)
        {
            _profileProvider = profile;
            _profileProvider.ProfileUpdated += OnProfileUpdate;
        }

        void OnEnable()
        {
            // Populates the panel from the current profile when it is enabled, without waiting for
            // the next ProfileUpdated event.
            OnProfileUpdate(_profileProvider.Profile);
        }

        void OnDestroy()
        {
            _profileProvider.ProfileUpdated -= OnProfileUpdate;
        }

        /// <summary>
        /// Reached both from the ProfileUpdated event and from OnEnable, so it must tolerate being
        /// called with an unchanged profile.
        /// </summary>
        public void OnProfileUpdate(PlayerProfile playerProfile)
        {
            Nickname = playerProfile.Nickname;
            Level = playerProfile.GetLvl();
            Exp = playerProfile.GetExp();
            Soft = playerProfile.GetCurrency("ID_SOFT_CURRENCY");
            Hard = playerProfile.GetCurrency("ID_HARD_CURRENCY");

            // Icon paths are read from config on every update, but each setter returns early for
            // an unchanged path, so only the first call or a new path starts a load.
            SetHardCurrencyIcon(_configService.Get<CurrencyConfigData>("ID_HARD_CURRENCY").IconPath);
            SetSoftCurrencyIcon(_configService.Get<CurrencyConfigData>("ID_SOFT_CURRENCY").IconPath);
            
            // With no next upgrade, ExpProgress is left at its previous value. Otherwise the float
            // cast avoids integer division: Exp 150 with Price 600 gives 0.25 rather than 0.
            var nextLvUpgrade = playerProfile.GetNextProfileUpgrade(_configService);
            if (nextLvUpgrade != null)
            {
                ExpProgress = (float)Exp / nextLvUpgrade.Price;
            }
        }

        public void SetSoftCurrencyIcon(string iconPath)
        {
            if(_softCurrencyIcoPath == iconPath) return;

            // Path is stored before the load starts, so another call with the same path while
            // loading returns early instead of loading twice.
            _softCurrencyIcoPath = iconPath;

            // A null or empty path clears the icon at once without asking the factory.
            if (string.IsNullOrEmpty(_softCurrencyIcoPath))
            {
                SoftCurrencyIco = TransparencySprite.Sprite;
                return;
            }

            // Sprite is assigned when the promise resolves, which can be after this method
            // returns; the transparent sprite is passed as the factory's second argument.
            _factory
                .Instantiate<Sprite>(_softCurrencyIcoPath, TransparencySprite.Sprite)
                .Then(sprite => SoftCurrencyIco = sprite);

        }

        public void SetHardCurrencyIcon(string iconPath)
        {
            if(_hardCurrencyIcoPath == iconPath) return;

            _hardCurrencyIcoPath = iconPath;

            if(string.IsNullOrEmpty(_hardCurrencyIcoPath))
            {
                HardCurrencyIco = TransparencySprite.Sprite;
                return;
            }

            _factory
                .Instantiate<Sprite>(_hardCurrencyIcoPath, TransparencySprite.Sprite)
                .Then(sprite => HardCurrencyIco = sprite);
        }
    }
}
