/*
 * Builds view models for reward cards. RewardCurrencyViewModel pairs a fixed text value with an
 * icon. RewardViewModel exposes rarity, type, level and name, read from a store item config and a
 * dino or weapon config. Both start their sprites as the transparent placeholder and replace them
 * when asynchronous loads finish, raising change notifications so bound views update.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    internal class RewardCurrencyViewModel : ViewModel
    {
        /// <summary>
        /// A null or empty icon path keeps the placeholder. This load uses the Instantiate overload
        /// without a fallback sprite.
        /// </summary>
        public RewardCurrencyViewModel(string value, string iconPath, IResourceFactory factory)
        {
            Value = value;

            Icon = TransparencySprite.Sprite;
            if (!string.IsNullOrEmpty(iconPath))
            {
                factory.Instantiate<Sprite>(iconPath).Then(sprite => Icon = sprite);
            }
        }
        
        private Sprite _icon = TransparencySprite.Sprite;

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                // Skips the notification when the same sprite is set again.
                if (Equals(value, _icon)) return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        [Binding]
        public string Value { get; }
    }
	
    [Binding]
    internal class RewardViewModel : ViewModel
    {
        private StoreItemConfigData _store;
        private UpgradableEntityConfigData _entityData;
        private ConfigService _configService;
        
        private Sprite _currencySprite = TransparencySprite.Sprite;
        
        [Binding]
        public bool IsDino => _entityData is DinoConfigData;
        
        [Binding]
        public bool IsNormal => _store.RareLevel == RareLevel.Normal;
    
        [Binding]
        public bool IsRare => _store.RareLevel == RareLevel.Rare;
        
        [Binding]
        public bool IsEpic => _store.RareLevel == RareLevel.Epic;
    
        [Binding]
        public bool IsLegendary => _store.RareLevel == RareLevel.Legendary;

        /// <summary>
        /// Hidden when the item has no currency id or when its currency config is an IAPConfigData.
        /// </summary>
        [Binding]
        public bool IsCurrencyVisible => !string.IsNullOrEmpty(_store.PriceCurrency) &&
                                         !(_configService.Get<CurrencyConfigData>(_store.PriceCurrency) is IAPConfigData);

        [Binding]
        public int Level => _entityData.Level;

        [Binding]
        public string Name => _entityData.LidName;

        /// <summary>
        /// Casts to WeaponConfigData whenever the entity is not a dino, so the entity must be one
        /// of those two types.
        /// </summary>
        [Binding]
        public bool IsLightWeapon => !IsDino && ((WeaponConfigData) _entityData).IsLight();

        /// <summary>
        /// True only while Icon is null. The transparent placeholder counts as loaded.
        /// </summary>
        [Binding]
        public bool IsLoading => Icon == null;

        [Binding]
        public Sprite CurrencySprite
        {
            get => _currencySprite;
            set
            {
                _currencySprite = value;
                OnPropertyChanged(nameof(CurrencySprite));
            }
        }

        private Sprite _icon = TransparencySprite.Sprite;

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                _icon = value;
                OnPropertyChanged(nameof(Icon));
                // Also notifies IsLoading, because IsLoading is derived from Icon.
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private Sprite _damageTypeIcon = TransparencySprite.Sprite;

        [Binding]
        public Sprite DamageTypeIcon
        {
            get => _damageTypeIcon;
            set
            {
                _damageTypeIcon = value;
                OnPropertyChanged(nameof(DamageTypeIcon));
            }
        }
        
        /// <summary>
        /// entityData must be a DinoConfigData or a WeaponConfigData, since any other type makes
        /// the casts below throw. Up to three sprites are set to the placeholder and then loaded
        /// asynchronously: the entity icon, the currency icon, and for weapons the damage type
        /// icon.
        /// </summary>
        public RewardViewModel(StoreItemConfigData configData, UpgradableEntityConfigData entityData, ConfigService configService, IResourceFactory factory)
        {
            _store = configData;
            _entityData = entityData;
            _configService = configService;

            Icon = TransparencySprite.Sprite;
            var iconPath = IsDino ? ((DinoConfigData) _entityData).IconPath : ((WeaponConfigData) _entityData).IconPath;
            if (!string.IsNullOrEmpty(iconPath))
            {
                factory.Instantiate<Sprite>(iconPath, TransparencySprite.Sprite).Then(sprite => Icon = sprite);
            }
            
            CurrencySprite = TransparencySprite.Sprite;
            // A null currency id skips the config lookup and keeps the placeholder.
            var currencyPath = _store.PriceCurrency != null ? _configService.Get<CurrencyConfigData>(_store.PriceCurrency).IconPath : null;
            if (!string.IsNullOrEmpty(currencyPath))
            {
                factory.Instantiate<Sprite>(currencyPath   , TransparencySprite.Sprite).Then(sprite => CurrencySprite = sprite);
            }

            DamageTypeIcon = TransparencySprite.Sprite;
            if (!IsDino)
            {
                // The damage type config is keyed by the name of the weapon's DamageType enum
                // value.
                var damageIconPath = _configService.Get<DamageTypeConfigData>(((WeaponConfigData) _entityData).DamageType.ToString()).IconPath;
                if (!string.IsNullOrEmpty(damageIconPath))
                {
                    factory.Instantiate<Sprite>(damageIconPath, TransparencySprite.Sprite).Then(sprite => DamageTypeIcon = sprite);
                }
            }
        }
        

    }
}
