/*
 * Drives a weapon card that shows either a store offer or a hangar weapon, and UpdateCard can
 * refill it with a different entry. UpdateCard copies level, range, ammo and rarity into bound
 * properties and starts the icon loads. It then chooses the store state (level lock, price,
 * currency icon) or the hangar state (upgrade in progress) by whether the entry has a Hangar. Icon
 * loads are asynchronous, so each callback checks that the card still shows the same entry or path
 * before applying its sprite. A click raises two events carrying the entry, and one of them also
 * carries Index.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class WeaponCardViewModel : ViewModel, IDisposable
    {
        private IResourceFactory _factory;
        private readonly ConfigService _config;
        private readonly ITimeProvider _timeProvider;
        private readonly IProfileProvider _profileProvider;
        /// <summary>
        /// UpdateCard replaces this only with a non-null entry. A call with null leaves the
        /// previous entry in place.
        /// </summary>
        public Store.IStoreWeaponEntity WeaponPrice { get; private set; }

        /// <summary>
        /// Set by the owner and passed along with cardClickWithIndex so that listeners can tell
        /// cards apart.
        /// </summary>
        public int Index { get; set; }

        public event Action<Store.IStoreWeaponEntity> cardClick;
        public event Action<Store.IStoreWeaponEntity, int> cardClickWithIndex;

        private bool _isNormal;
        private bool _isRare;
        private bool _isEpic;
        private bool _isLegendary;
        /// <summary>
        /// Paths of the last requested icons. SetWeaponIcon and SetDamageTypeIcon compare against
        /// them to skip repeated loads and to drop stale results.
        /// </summary>
        private string _weaponIconPath;
        private string _damageTypeIconPath;
        private bool _isLight;
        private int _level;

        private float _range;
        private bool _isSelected;
        private Sprite _weaponIcon = TransparencySprite.Sprite;
        private Sprite _damageTypeIcon = TransparencySprite.Sprite;
        private bool _isUpgrading;
        private Sprite _currencyIcon = TransparencySprite.Sprite;
        private bool _isForBuying;
        private bool _isLevelNeeded;
        private string _price;
        private string _currencyIconPath;
        private int _levelForBuying;
        private bool _disposed;

        private int _ammoCount;
        /// <summary>
        /// Instance, StoreData and InstanceId give null when no weapon entry has been set; the
        /// badges give false.
        /// </summary>
        public WeaponInstance Instance => WeaponPrice?.GetInstance();
        public StoreWeaponConfigData StoreData => WeaponPrice?.StoreItem;

        [Binding]
        public string InstanceId => WeaponPrice?.GetInstance().Uid;

        [Binding]
        public bool IsNormal
        {
            get => _isNormal;
            set => _isNormal = value;
        }

        [Binding]
        public bool IsRare
        {
            get => _isRare;
            set
            {
                _isRare = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsEpic
        {
            get => _isEpic;
            set
            {
                _isEpic = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsLegendary
        {
            get => _isLegendary;
            set
            {
                _isLegendary = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public Sprite WeaponIcon
        {
            get => _weaponIcon;
            set
            {
                // After Dispose, late sprites from icon loads are dropped.
                if (_disposed)
                    return;
                _weaponIcon = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public Sprite DamageTypeIcon
        {
            get => _damageTypeIcon;
            set
            {
                if (_disposed)
                    return;
                _damageTypeIcon = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsLight
        {
            get => _isLight;
            set
            {
                _isLight = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsHeavy
        {
            // Shares _isLight with IsLight in inverted form, so writing either property sets the
            // other.
            get => !_isLight;
            set
            {
                _isLight = !value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int Level
        {
            get => _level;
            set
            {
                _level = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public float Range
        {
            get => _range;
            set
            {
                _range = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsUpgrading
        {
            get => _isUpgrading;
            set
            {
                _isUpgrading = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsForBuying
        {
            get => _isForBuying;
            set
            {
                _isForBuying = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsLevelNeeded
        {
            get => _isLevelNeeded;
            set
            {
                _isLevelNeeded = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Price
        {
            get => _price;
            set
            {
                _price = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// True whenever any sprite is held, including the transparent placeholder. CurrencyIcon's
        /// setter raises this change together with its own.
        /// </summary>
        [Binding]
        public bool CurrencyIconExist => CurrencyIcon != null;

        [Binding]
        public Sprite CurrencyIcon
        {
            get => _currencyIcon;
            set
            {
                if (_disposed)
                    return;
                _currencyIcon = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(CurrencyIconExist));
            }
        }

        [Binding]
        public int LevelForBuying
        {
            get => _levelForBuying;
            set
            {
                _levelForBuying = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int AmmoCount
        {
            get => _ammoCount;
            set
            {
                if (value == _ammoCount)
                    return;
                _ammoCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both badges show only for store entries, meaning ones without a Hangar, whose store
        /// config sets the flag.
        /// </summary>
        [Binding]
        public bool NewBadge => WeaponPrice != null && WeaponPrice.Hangar == null && WeaponPrice.StoreItem.NewBadge;
        
        [Binding]
        public bool ComingSoonBadge => WeaponPrice != null && WeaponPrice.Hangar == null && WeaponPrice.StoreItem.ComingSoonBadge;

        public WeaponCardViewModel(IResourceFactory factory, ConfigService config, ITimeProvider timeProvider,
            IProfileProvider profileProvider, Store.IStoreWeaponEntity weaponPrice, bool isLight)
        {
            _factory = factory;
            _config = config;
            _timeProvider = timeProvider;
            _profileProvider = profileProvider;
            UpdateCard(weaponPrice, isLight);
        }

        public void UpdateCard(Store.IStoreWeaponEntity weaponPrice, bool slot)
        {
            // The slot flag is applied even when no profile is loaded. Everything after this waits
            // for a profile.
            IsLight = slot;
            if (_profileProvider.Profile == null)
                return;
            if (weaponPrice != null)
            {
                WeaponPrice = weaponPrice;
                var item = weaponPrice.Item;

                Level = item.Level;
                Range = item.MaxRange;

                var damageType = item.DamageType.ToString();
                // The damage type enum value's name serves as the config id for its icon.
                var damageTypeIconPath = _config.Get<DamageTypeConfigData>(damageType).IconPath;

                SetWeaponIcon(item.IconPath);

                SetDamageTypeIcon(damageTypeIconPath);

                // Flags left over from an earlier entry are cleared first, then only the flag
                // matching the rarity is set to true.
                IsNormal = false;
                IsRare = false;
                IsEpic = false;
                IsLegendary = false;
                // An unknown rarity throws after all four flags have already been cleared.
                switch (weaponPrice.StoreItem.RareLevel)
                {
                    case RareLevel.Normal:
                        IsNormal = true;
                        break;
                    case RareLevel.Rare:
                        IsRare = true;
                        break;
                    case RareLevel.Epic:
                        IsEpic = true;
                        break;
                    case RareLevel.Legendary:
                        IsLegendary = true;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                if (WeaponPrice.Hangar == null)
                {
                    // магазинное оружие
                    IsUpgrading = false;
                    // Example: at player level 4 with a required level of 5, the card shows the
                    // lock with LevelForBuying 5. At level 5 it becomes buyable. LevelForBuying is
                    // written only in the locked case.
                    if (_profileProvider.Profile.GetLvl() < WeaponPrice.StoreItem.RequiredLevelForPurchase)
                    {
                        IsLevelNeeded = true;
                        IsForBuying = false;
                        LevelForBuying = WeaponPrice.StoreItem.RequiredLevelForPurchase;
                    }
                    else
                    {
                        IsLevelNeeded = false;
                        IsForBuying = true;
                    }

                    // Reset to the placeholder first so that a previous entry's currency icon
                    // never lingers while the new one loads or when the new path is empty.
                    CurrencyIcon = TransparencySprite.Sprite;
                    if (!String.IsNullOrEmpty(weaponPrice.CurrencyIconPath))
                    {
                        // The callback applies the sprite only if WeaponPrice is still this entry,
                        // so a load that finishes after the card was refilled is ignored.
                        _factory.Instantiate(weaponPrice.CurrencyIconPath, TransparencySprite.Sprite)
                            .Then(sprite => { if (WeaponPrice == weaponPrice) CurrencyIcon = sprite; });
                    }

                    Price = weaponPrice.CurrencyValue;
                }
                else
                {
                    IsForBuying = false;
                    IsLevelNeeded = false;
                    // Any positive upgrade time remaining marks the weapon as upgrading.
                    IsUpgrading = _profileProvider.Profile.GetUpgradeTime(_timeProvider, weaponPrice.GetInstance()) > 0;
                }

                AmmoCount = WeaponPrice.Item.AmmoCount;
            }
            else
            {
                // With no entry, the card is blanked and shown as normal rarity.
                Level = 0;
                Range = 0;
                WeaponIcon = TransparencySprite.Sprite;
                DamageTypeIcon = TransparencySprite.Sprite;
                // Clearing the remembered paths makes late callbacks from earlier loads fail their
                // path check, and it lets the same path load again later.
                _weaponIconPath = null;
                _damageTypeIconPath = null;
                IsNormal = true;
                IsRare = false;
                IsEpic = false;
                IsLegendary = false;
            }

            this.AllProperiesChange();
        }

        [Binding]
        public void OnCardClick()
        {
            // Each event fires only if it has subscribers. WeaponPrice can be null if no entry was
            // ever set.
            cardClick?.Invoke(WeaponPrice);
            cardClickWithIndex?.Invoke(WeaponPrice, Index);
        }

        public void SetWeaponIcon(string iconPath)
        {
            // Passing the current path again does nothing: the icon is neither reset nor reloaded.
            if (_weaponIconPath == iconPath)
                return;

            _weaponIconPath = iconPath;
            WeaponIcon = TransparencySprite.Sprite;
            if (!String.IsNullOrEmpty(_weaponIconPath))
            {
                // Example: SetWeaponIcon(a) is followed by SetWeaponIcon(b). If the load for a
                // finishes last, its callback sees _weaponIconPath equal to b and discards the
                // sprite.
                _factory.Instantiate(_weaponIconPath, TransparencySprite.Sprite)
                    .Then(sprite => { if (_weaponIconPath == iconPath) WeaponIcon = sprite; });
            }
        }

        public void SetDamageTypeIcon(string iconPath)
        {
            // Uses the same guard scheme as SetWeaponIcon, keyed on _damageTypeIconPath.
            if (_damageTypeIconPath == iconPath)
                return;

            _damageTypeIconPath = iconPath;
            DamageTypeIcon = TransparencySprite.Sprite;
            if (!String.IsNullOrEmpty(_damageTypeIconPath))
            {
                _factory.Instantiate(_damageTypeIconPath, TransparencySprite.Sprite)
                    .Then(sprite => { if (_damageTypeIconPath == iconPath) DamageTypeIcon = sprite; });
            }
        }

        public void Dispose()
        {
            // This only blocks later icon updates. The other properties remain writable.
            _disposed = true;
        }
    }
}
