/*
 * Abstract base view model that exposes one store weapon entity to UnityWeld bindings: stats,
 * rarity, prices, buy and upgrade button states, upgrade and video-ad timers, and up to three
 * feature descriptions. A subclass calls UpdateWeaponInfo to set the entity. That call rebuilds a
 * WeaponParametersInfo wrapper, refills the feature list, starts the four icon loads and raises
 * change notifications. Stat properties forward to the wrapper and return defaults when no weapon
 * is set. Upgrade and timer properties are recomputed from the profile and time providers on every
 * read, so the subclass must call UpdateTimers to push time-based changes to the bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    public abstract class WeaponDataViewModel: ViewModelMonoBehaviour, IWeaponParametersInfo, IGradeInfo
    {
        [Inject]
        private IProfileProvider _profileProvider;
        [Inject]
        private ITimeProvider _timeProvider;
        [Inject]
        private ConfigService _configService;
        /// <summary>
        /// Every description from config, built once during injection; UpdateFeatures searches this
        /// list by Id.
        /// </summary>
        private readonly List<DescriptionViewModel> _descriptions = new List<DescriptionViewModel>();
        [Binding]
        public ObservableList<DescriptionViewModel> WeaponFeatures { get; } = new ObservableList<DescriptionViewModel>();
        /// <summary>
        /// Cap on shown features; it matches the three Ability slots bound below.
        /// </summary>
        protected const int WeaponFeaturesCount = 3;
        /// <summary>
        /// Icons start as the transparent sprite, so bound images show nothing until a load
        /// completes.
        /// </summary>
        private Sprite _weaponIcon = TransparencySprite.Sprite;
        private Sprite _offerIcon = TransparencySprite.Sprite;
        private Sprite _damageTypeIcon = TransparencySprite.Sprite;
        private Sprite _currencyIcon = TransparencySprite.Sprite;
        private IStoreWeaponEntity _weaponEntity;
        /// <summary>
        /// Rebuilt on every UpdateWeaponInfo call and null when no weapon is set, which is why each
        /// stat binding below has a fallback.
        /// </summary>
        private IWeaponParametersInfo _weaponParametersInfoImplementation;

        /// <summary>
        /// If a weapon was set before injection ran, the descriptions were still empty then, so the
        /// features are rebuilt here.
        /// </summary>
        [Inject]
        private void InjectDependencies(ConfigService config)
        {
            _descriptions.AddRange(config.GetAll<DescriptionConfigData>().Select((data => new DescriptionViewModel(data, Factory))));
            
            if (_weaponEntity != null)
            {
                UpdateFeatures();
            }
        }

        protected IStoreWeaponEntity Current => _weaponEntity;
        protected IProfileProvider ProfileProvider => _profileProvider;
        protected ITimeProvider TimeProvider => _timeProvider;
        protected ConfigService ConfigService => _configService;

        /// <summary>
        /// Passing null clears the wrapper and features and resets the properties to their
        /// defaults; the icon loads still run with null paths.
        /// </summary>
        protected void UpdateWeaponInfo(IStoreWeaponEntity weaponEntity)
        {
            _weaponEntity = weaponEntity;

            if (_weaponEntity == null)
            {
                _weaponParametersInfoImplementation = null;
            }
            else
            {
                _weaponParametersInfoImplementation = new WeaponParametersInfo(_weaponEntity.Item, _configService);
            }
            
            UpdateFeatures();
            
            // Each callback checks that the path it loaded still matches the current one, so a
            // load that finishes after the weapon has changed does not overwrite the newer icon.
            LoadIconOrTransparency(IconPath, (sprite, path) =>
            {
                if (IconPath == path)
                {
                    WeaponIcon = sprite;
                }
            });
            
            LoadIconOrTransparency(OfferIconPath, (sprite, path) =>
            {
                if (OfferIconPath == path)
                {
                    OfferIcon = sprite;
                }
            });
            
            LoadIconOrTransparency(DamageTypeIconPath, (sprite, path) =>
            {
                if (DamageTypeIconPath == path)
                {
                    DamageTypeIcon = sprite;
                }
            });
            
            LoadIconOrTransparency(_weaponEntity?.CurrencyIconPath, (sprite, path) =>
            {
                if (_weaponEntity?.CurrencyIconPath == path)
                {
                    CurrencyIcon = sprite;
                }
            });
            
            this.AllProperiesChange();
        }

        /// <summary>
        /// With no weapon the rarity reads as Normal, so IsNormal defaults to true while the other
        /// rarity flags default to false.
        /// </summary>
        [Binding]
        public bool IsNormal => _weaponParametersInfoImplementation?.IsNormal ?? true;
        [Binding]
        public bool IsRare => _weaponParametersInfoImplementation?.IsRare ?? false;
        [Binding]
        public bool IsEpic => _weaponParametersInfoImplementation?.IsEpic ?? false;
        [Binding]
        public bool IsLegendary => _weaponParametersInfoImplementation?.IsLegendary ?? false;
        [Binding]
        public WeaponConfigData Data => _weaponParametersInfoImplementation?.Data;
        [Binding]
        public string Name => _weaponParametersInfoImplementation?.Name;
        [Binding]
        public int Level => _weaponParametersInfoImplementation?.Level ?? default;
        [Binding]
        public RareLevel Rarity => _weaponParametersInfoImplementation?.Rarity ?? RareLevel.Normal;
        [Binding]
        public string IconPath => _weaponParametersInfoImplementation?.IconPath ?? default;
        [Binding]
        public string OfferIconPath => _weaponParametersInfoImplementation?.OfferIconPath ?? default;
        [Binding]
        public string DamageTypeIconPath => _weaponParametersInfoImplementation?.DamageTypeIconPath;
        [Binding]
        public string DamageTypeLid => _weaponParametersInfoImplementation?.DamageTypeLid;
        [Binding]
        public SlotType Slot => _weaponParametersInfoImplementation?.Slot ?? default;
        [Binding]
        public string SlotTypeLid => _weaponParametersInfoImplementation?.SlotTypeLid;
        [Binding]
        public float FireRate => _weaponParametersInfoImplementation?.FireRate ?? default;
        [Binding]
        public float UnloadTime => _weaponParametersInfoImplementation?.UnloadTime ?? default;
        [Binding]
        public float ReloadingTime => _weaponParametersInfoImplementation?.ReloadingTime ?? default;
        [Binding]
        public float Range => _weaponParametersInfoImplementation?.Range ?? default;
        [Binding]
        public float DamageClip => _weaponParametersInfoImplementation?.DamageClip ?? default;
        [Binding]
        public int AmmoCount => _weaponParametersInfoImplementation?.AmmoCount ?? default;
        [Binding]
        public bool IsLight => _weaponParametersInfoImplementation?.IsLight ?? default;
        [Binding]
        public bool IsHeavy => _weaponParametersInfoImplementation?.IsHeavy ?? default;
        [Binding]
        public bool IsOnLastLevel => _weaponParametersInfoImplementation?.IsOnLastLevel ?? default;

        [Binding]
        public Sprite WeaponIcon
        {
            get => _weaponIcon;
            private set
            {
                _weaponIcon = value;
                OnPropertyChanged(nameof(WeaponIcon));
            }
        }

        [Binding]
        public Sprite OfferIcon
        {
            get => _offerIcon;
            private set
            {
                _offerIcon = value;
                OnPropertyChanged(nameof(OfferIcon));
            }
        }

        [Binding]
        public Sprite DamageTypeIcon
        {
            get => _damageTypeIcon;
            private set
            {
                _damageTypeIcon = value;
                OnPropertyChanged(nameof(DamageTypeIcon));
            }
        }

        [Binding]
        public Sprite CurrencyIcon
        {
            get => _currencyIcon;
            private set
            {
                _currencyIcon = value;
                OnPropertyChanged(nameof(CurrencyIcon));
            }
        }

        /// <summary>
        /// With no weapon Level is 0, so this reads 1.
        /// </summary>
        [Binding]
        public int NextLevel => Level + 1;
        
        [Binding]
        public string UpgradePrice => _weaponEntity?.CurrencyValue;
        
        /// <summary>
        /// Only owned weapons (Hangar not null) can be upgrading; the upgrade state itself comes
        /// from the profile and the current time.
        /// </summary>
        [Binding]
        public bool IsDuringUpgrade => _weaponEntity?.Hangar != null 
                                       && PlayerProfileUtils.IsDuringUpgrade(_profileProvider.Profile, _timeProvider, _weaponEntity?.Hangar);
        
        /// <summary>
        /// The hard and soft upgrade buttons exclude each other: hard only while an upgrade runs,
        /// soft only for an owned idle weapon, and neither at the last level.
        /// </summary>
        [Binding]
        public bool IsUpgradeHardButtonNeeded => IsDuringUpgrade && !IsOnLastLevel;
        
        [Binding]
        public bool IsUpgradeSoftButtonNeeded => _weaponEntity?.Hangar != null && !IsDuringUpgrade && !IsOnLastLevel;

        /// <summary>
        /// When idle this shows the full upgrade duration from the upgrade info, for example
        /// UpgradeTime 90 gives a 90-second span; while upgrading it shows the remaining time. It
        /// is empty for unowned weapons or when there is no upgrade info.
        /// </summary>
        [Binding]
        public string TimeToEndUpgrading
        {
            get
            {
                if (_weaponEntity?.Hangar != null 
                    && _weaponEntity?.Hangar.GetUpgradeInfo() is var upgradeInfo
                    && upgradeInfo != null)
                {
                    var time = !IsDuringUpgrade 
                        ? TimeSpan.FromSeconds(_weaponEntity?.Hangar.GetUpgradeInfo()?.UpgradeTime ?? 0) 
                        : PlayerProfileUtils.GetUpgradeTimeSpan(_profileProvider.Profile, _timeProvider, _weaponEntity?.Hangar);
                    
                    return time.ToTimerText();
                }
                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// The hard and soft buy buttons split on the entity's currency type, and both hide for
        /// owned weapons or while a level requirement blocks the purchase.
        /// </summary>
        [Binding]
        public bool IsHardBuyButtonNeeded => _weaponEntity != null 
                                             && _weaponEntity.Hangar == null
                                             && !_weaponEntity.IsSoftCurrency() 
                                             && !IsLevelNeeded;
        
        [Binding]
        public bool IsSoftBuyButtonNeeded => _weaponEntity != null 
                                             && _weaponEntity.Hangar == null 
                                             && _weaponEntity.IsSoftCurrency()
                                             && !IsLevelNeeded;
        
        [Binding]
        public bool IsLevelNeeded => _weaponEntity != null 
                                     && _weaponEntity.Hangar == null 
                                     && _weaponEntity.IsLevelNeeded(_profileProvider);
        
        [Binding]
        public int RequiredLevelForPurchase => _weaponEntity?.StoreItem.RequiredLevelForPurchase ?? default;
        [Binding]
        public string Price => _weaponEntity?.CurrencyValue;
        /// <summary>
        /// Normalises the current clip damage between the base config value and the configured
        /// maximum; at level 1 it is always 0. Example: min 100, max 500, current 300 gives
        /// (300-100)/(500-100) = 0.5.
        /// </summary>
        [Binding]
        public float DamageClipProgress => _weaponEntity != null && _weaponEntity.Item.Level != 1 
                                           ? (DamageClip - MinDamageClip) / (_configService.GetMaxWeaponDamageClip(_weaponEntity?.Item.BaseId) - MinDamageClip)
                                           : default;
        /// <summary>
        /// Same normalisation applied to the next level's clip damage (damage × ammo × pellets from
        /// the upgrade info); 0 for unowned or maxed weapons.
        /// </summary>
        [Binding]
        public float NextDamageClipProgress => _weaponEntity?.Hangar != null
                                               && !IsOnLastLevel
                                               && (WeaponConfigData)_weaponEntity?.GetInstance().GetUpgradeInfo() is var weaponParametersInfo
                                             ? (weaponParametersInfo.Damage * weaponParametersInfo.AmmoCount * weaponParametersInfo.ShotPelletsCount - MinDamageClip) / (_configService.GetMaxWeaponDamageClip(_weaponEntity?.Item.BaseId) - MinDamageClip)
                                             : default;
        /// <summary>
        /// Rounded gain in clip damage from upgrading, for example next 360 and current 300 gives
        /// "60"; empty at the last level.
        /// </summary>
        [Binding]
        public string DamageClipDelta => !IsOnLastLevel 
                                      && (WeaponConfigData)_weaponEntity?.GetInstance().GetUpgradeInfo() is WeaponConfigData weaponParametersInfo
                                         ? $"{Mathf.RoundToInt(weaponParametersInfo.Damage * weaponParametersInfo.AmmoCount * weaponParametersInfo.ShotPelletsCount - DamageClip)}"
                                         : string.Empty;
        /// <summary>
        /// The next level's time to fire the rest of the clip after the first shot, not a
        /// difference: FireRate 4 and AmmoCount 9 give 1/4 × 8 = 2 seconds.
        /// </summary>
        [Binding]
        public float UnloadTimeDelta => !IsOnLastLevel 
                                        && (WeaponConfigData)_weaponEntity?.GetInstance().GetUpgradeInfo() is WeaponConfigData weaponParametersInfo
                                        ? 1.0f / weaponParametersInfo.FireRate * (weaponParametersInfo.AmmoCount - 1)
                                        : default;
        [Binding]
        public bool IsUpgradeTimerVisible => _weaponEntity?.Hangar != null && !IsDuringUpgrade && !IsOnLastLevel;
        [Binding]
        public bool IsWeaponForBuy => _weaponEntity?.Hangar == null;
        /// <summary>
        /// Visible under the same conditions as the soft upgrade button: owned, idle and not maxed.
        /// </summary>
        [Binding]
        public string FullUpgradeTime => IsUpgradeTimerVisible 
                                         ? TimeSpan.FromSeconds(_weaponEntity.Hangar.GetUpgradeInfo().UpgradeTime).ToTimerText() 
                                         : string.Empty;
        /// <summary>
        /// Slot n is visible when at least n features were found; its name and description read as
        /// empty otherwise.
        /// </summary>
        [Binding]
        public bool IsAbility1Visible => WeaponFeatures.Count > 0;
        [Binding]
        public bool IsAbility2Visible => WeaponFeatures.Count > 1;
        [Binding]
        public bool IsAbility3Visible => WeaponFeatures.Count > 2;
        [Binding]
        public string Ability1Name => IsAbility1Visible ? WeaponFeatures[0].NameLid : string.Empty;
        [Binding]
        public string Ability1Info => IsAbility1Visible ? WeaponFeatures[0].DescriptionLid : string.Empty;
        [Binding]
        public string Ability2Name => IsAbility2Visible ? WeaponFeatures[1].NameLid : string.Empty;
        [Binding]
        public string Ability2Info => IsAbility2Visible ? WeaponFeatures[1].DescriptionLid : string.Empty;
        [Binding]
        public string Ability3Name => IsAbility3Visible ? WeaponFeatures[2].NameLid : string.Empty;
        [Binding]
        public string Ability3Info => IsAbility3Visible ? WeaponFeatures[2].DescriptionLid : string.Empty;

        /// <summary>
        /// The reward cooldown only counts while an upgrade is running.
        /// </summary>
        [Binding]
        public bool IsVideoRewardRestoreTimerActive =>
            PlayerProfileUtils.IsVideoRewardTimerActive(_profileProvider.Profile, _timeProvider) && IsDuringUpgrade;
        [Binding]
        public TimeSpan VideoRewardRestoreTimer =>
            PlayerProfileUtils.VideoRewardTimer(_profileProvider.Profile, _timeProvider);
        /// <summary>
        /// The ad is offered during an upgrade when no cooldown is active; skipping also needs a
        /// positive ADS_TOKEN balance in the profile.
        /// </summary>
        [Binding]
        public bool IsVideoAdVisible => IsDuringUpgrade && !IsVideoRewardRestoreTimerActive;
        [Binding]
        public bool IsVideoAdSkipAvailable => IsVideoAdVisible
                                              && _profileProvider.Profile.GetCurrency("ADS_TOKEN") > 0;
        /// <summary>
        /// Time an ad takes off an upgrade, in seconds, read from the design value
        /// ADS_UpgradeBoostSeconds.
        /// </summary>
        [Binding]
        public TimeSpan VideoAdReduceTime =>
            TimeSpan.FromSeconds(_configService.GetDesignInt("ADS_UpgradeBoostSeconds", 1));
        [Binding]
        public bool IsAdButtonNeeded => IsDuringUpgrade;

        /// <summary>
        /// Clip damage of the store item's base config, damage × ammo × pellets (for example 20 × 5
        /// × 1 = 100). It is the zero point of both progress bars.
        /// </summary>
        protected float MinDamageClip
        {
            get
            {
                var weaponConfigData = _configService.Get<WeaponConfigData>(_weaponEntity?.StoreItem.ItemId);
                
                return weaponConfigData.Damage * weaponConfigData.AmmoCount * weaponConfigData.ShotPelletsCount;
            }
        }

        /// <summary>
        /// Adds descriptions in the store item's feature order, skips ids with no description and
        /// stops at three. A repeated id is added again, because Find returns the first match each
        /// time.
        /// </summary>
        private void UpdateFeatures()
        {
            WeaponFeatures.Clear();
            
            if (Current != null)
            {
                var count = 0;
                
                foreach (var weaponFeature in _weaponEntity?.StoreItem.Features)
                {
                    var description = _descriptions.Find(u => u.Id == weaponFeature);
                    
                    if (description != null)
                    {
                        WeaponFeatures.Add(description);
                        count++;
                        
                        if (count == WeaponFeaturesCount)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes only the time-driven bindings, so it can be called every frame without
        /// re-raising every property.
        /// </summary>
        protected void UpdateTimers()
        {
            OnPropertyChanged(nameof(FullUpgradeTime));
            OnPropertyChanged(nameof(TimeToEndUpgrading));
            OnPropertyChanged(nameof(VideoRewardRestoreTimer));
            OnPropertyChanged(nameof(IsVideoRewardRestoreTimerActive));
        }
    }
}
