/*
 * Presents the hangar model's selected dino as a bindable info screen: stats, progress bars,
 * upgrade previews, the ability and weapon card lists, buy and upgrade buttons and the upgrade
 * timer. Most bound properties are computed on every read from _hangarModel.SelectedDino.DinoPrice
 * and the player profile, so they show current state whenever a change notification makes the view
 * re-read them. The injection method subscribes to DinoChanged for the object's lifetime. OnEnable
 * and OnDisable pair up the update-queue entry, the purchase subscription and the weapon card
 * subscriptions. While an upgrade runs, DoUpdate re-announces the timer properties about once a
 * second so the countdowns move.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public partial class DinoInfoScreen : BaseScreenUiViewModel, IScreenUi, IUpdatable, IDisposable
    {
        /// <summary>
        /// Fixed answers for the IScreenUi contract: this screen always shows the dino and always
        /// allows battle.
        /// </summary>
        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.DinoInfoScreen;
        public bool ShowDino => true;
        public bool IsBattleAvailable => true;

        /// <summary>
        /// Filled by RefreshAbilitiesList with one entry per ability flagged VisibleInInfo.
        /// </summary>
        [Binding]
        public ObservableList<HangarAbilityViewModel> Abilities { get; } = new ObservableList<HangarAbilityViewModel>();

        /// <summary>
        /// Holds cards only for a dino the player doesn't own; RefreshWeaponSlots rebuilds it, and
        /// UnsubscribeWeaponCard disposes and empties it.
        /// </summary>
        [Binding]
        public ObservableList<WeaponCardViewModel> WeaponsCard { get; } = new ObservableList<WeaponCardViewModel>();

        private IHangarModel _hangarModel;
        private GeneralUpdateService _updateService;

        [Inject] private MetaUIViewModel _metaUi;
        [Inject] private IStoreScreenWeaponsProvider _weaponsProvider;
        [Inject] private IResourceFactory _factory;
        [Inject] private ConfigService _config;
        [Inject] private ITimeProvider _timeProvider;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private IResourceFactory _resourceFactory;
        [Inject] private HeaderBackButtonViewModel _backButton;
        [Inject] private IAdManager _adManager;
        [Inject] private CoroutineRunner _coroutineRunner;

        private string _boughtItenUid = string.Empty;

        /// <summary>
        /// Zenject calls this at injection. The DinoChanged handler added here is removed only in
        /// Dispose, not on disable, so selection changes still reach the screen while it is hidden.
        /// </summary>
        [Inject]
        private void InjectDependencies(GeneralUpdateService updateService, IHangarModel model)
        {
            _updateService = updateService;
            _hangarModel = model;
            _hangarModel.DinoChanged += OnDinoChanged;
        }

        private void OnEnable()
        {
            // Registering with the update service makes DoUpdate run on each tick while the screen
            // is active.
            _updateService.AddToUpdateQueue(this);

            // Runs the same handler as a selection change, so each show starts from the currently
            // selected dino.
            OnDinoChanged();
            
            _profileProvider.BoughtItem += OnBoughtItem;

            // Hooks click handlers onto the cards already in WeaponsCard when the screen is
            // enabled.
            SubscribeWeaponCard();
        }

        private void OnDisable()
        {
            _updateService.RemoveFromUpdateQueue(this);

            _profileProvider.BoughtItem -= OnBoughtItem;

            // Besides unhooking, this disposes the cards and clears the list.
            UnsubscribeWeaponCard();
        }

        public void Dispose()
        {
            _hangarModel.DinoChanged -= OnDinoChanged;
            // Setting _disposed makes the CurrencyIco setter ignore later assignments, such as a
            // sprite load that completes after disposal.
            _disposed = true;
        }


        /// <summary>
        /// Does nothing unless an upgrade is running. _time adds up frame deltas, and once the
        /// total reaches 0.99 s the three timer properties are re-announced and the counter goes
        /// back to 0. At a delta of about 0.0167 (60 fps) that is roughly every 60 frames.
        /// Resetting to zero rather than subtracting drops any overshoot.
        /// </summary>
        public void DoUpdate(float delta)
        {
            if (!IsDuringUpgrade)
            {
                return;
            }

            _time += delta;
            if (_time >= 0.99f)
            {
                OnPropertyChanged(nameof(TimeToEndUpgrading));
                OnPropertyChanged(nameof(VideoRewardRestoreTimer));
                OnPropertyChanged(nameof(IsVideoRewardRestoreTimerActive));
                _time = 0f;
            }
        }

        /// <summary>
        /// Members of IUpdatable used by GeneralUpdateService.
        /// </summary>
        public int UpdateQueue { get; }
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
        /// <summary>
        /// Every stat and button property reads through DinoPrice, so they rely on SelectedDino
        /// being set. data is the config whose Level appears as DinoLevel.
        /// </summary>
        private IStoreDinoEntity DinoPrice => _hangarModel.SelectedDino.DinoPrice;
        private DinoConfigData data => DinoPrice.Item;

        private Sprite _currencyIco;
        [Binding]
        public Sprite CurrencyIco
        {
            get { return _currencyIco; }
            set
            {
                // Skips repeated values so no extra notification is raised, and ignores any
                // assignment after Dispose.
                if (Equals(value, _currencyIco) || _disposed)
                    return;

                _currencyIco = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Hangar is null while the player doesn't own the dino; that test decides between the buy
        /// and upgrade branches below.
        /// </summary>
        [Binding] public bool IsForBuying => DinoPrice.Hangar == null;
        [Binding] public string DinoName => data.LidName;
        [Binding] public string DinoType => data.TypeLid;
        [Binding] public string DescriptionLid => data.DescriptionLid;
        [Binding] public string WeaknessLid => data.WeaknessLid;
        [Binding] public Sprite WeaknessIcon => null;
        /// <summary>
        /// The soft and hard buy buttons are split by IsSoftCurrency, so at most one shows. Both
        /// hide while the level requirement is unmet or the coming-soon badge is set. For example,
        /// an unowned soft-currency dino with its level reached and no badge shows only the soft
        /// button.
        /// </summary>
        [Binding] public bool IsSoftBuyButtonNeeded => DinoPrice.Hangar == null && DinoPrice.IsSoftCurrency() && !IsLevelNeeded && !DinoPrice.StoreItem.ComingSoonBadge;
        [Binding] public bool IsHardBuyButtonNeeded => DinoPrice.Hangar == null && !DinoPrice.IsSoftCurrency() && !IsLevelNeeded && !DinoPrice.StoreItem.ComingSoonBadge;
        /// <summary>
        /// The level requirement only counts for dinos the player doesn't own.
        /// </summary>
        [Binding] public bool IsLevelNeeded => DinoPrice.IsLevelNeeded(_profileProvider) && DinoPrice.Hangar == null;
        [Binding] public bool IsComingSoon => DinoPrice.Hangar == null && DinoPrice.StoreItem.ComingSoonBadge;
        [Binding] public int RequiredLevelForPurchase => DinoPrice.StoreItem.RequiredLevelForPurchase;
        [Binding] public int DinoLevel => data.Level;
        [Binding] public int NextLevel => DinoLevel + 1;
        /// <summary>
        /// Needs an owned dino that has a further upgrade step (GetUpgradeInfo not null) and no
        /// upgrade in progress. IsDuringUpgrade is the same test with the last condition inverted,
        /// and IsOnLastLevel covers a null GetUpgradeInfo, so at most one of the three is true.
        /// </summary>
        [Binding] public bool IsUpgradeButtonNeeded => DinoPrice.Hangar != null && DinoPrice.Hangar.GetUpgradeInfo() != null && !_profileProvider.Profile.IsDuringUpgrade(_timeProvider, DinoPrice.Hangar);
        [Binding] public bool IsSkipUpgradeButtonNeeded => IsDuringUpgrade;
        /// <summary>
        /// While the profile's video-reward timer runs, the restore countdown replaces the ad
        /// button; IsVideoAdVisible is the opposite case within the skip state.
        /// </summary>
        [Binding] public bool IsVideoRewardRestoreTimerActive => _profileProvider.Profile.IsVideoRewardTimerActive(_timeProvider) && IsSkipUpgradeButtonNeeded;
        [Binding] public TimeSpan VideoRewardRestoreTimer => _profileProvider.Profile.VideoRewardTimer(_timeProvider);
        [Binding] public bool IsVideoAdVisible => IsSkipUpgradeButtonNeeded && !IsVideoRewardRestoreTimerActive;
        /// <summary>
        /// Skipping with an ad also needs at least one ADS_TOKEN and an available ad for the
        /// UpgradeTimeSkipHangar placement.
        /// </summary>
        [Binding] public bool IsVideoAdSkipAvailable => IsVideoAdVisible && _profileProvider.Profile.GetCurrency("ADS_TOKEN") > 0 && _adManager.IsAvaialble(Placements.UpgradeTimeSkipHangar);
        /// <summary>
        /// The design value is read as whole seconds.
        /// </summary>
        [Binding] public TimeSpan VideoAdReduceTime => TimeSpan.FromSeconds(_config.GetDesignInt("ADS_UpgradeBoostSeconds", 1));

        [Binding]
        public void VideoAdSkipUpgrade()
        {
            // Meant to be reached through the skip state, which guarantees an owned Hangar. Done()
            // ends the returned promise chain.
            _adManager.TakeUpgradeReduce(DinoPrice.Hangar, Placements.UpgradeTimeSkipInfo).Done();
        }
        
        [Binding] public bool IsOnLastLevel => DinoPrice.Hangar != null && DinoPrice.Hangar.GetUpgradeInfo() == null;
        [Binding] public bool IsDuringUpgrade => DinoPrice.Hangar != null && DinoPrice.Hangar.GetUpgradeInfo() != null && _profileProvider.Profile.IsDuringUpgrade(_timeProvider, DinoPrice.Hangar);
        [Binding] public string PriceValue => DinoPrice.CurrencyValue;
        /// <summary>
        /// Dinos with UseHpAsArmor show their health on the armor bar, so HaveHealth is false for
        /// them.
        /// </summary>
        [Binding] public bool HaveHealth => data.Health > 0 && !data.UseHpAsArmor;
        [Binding] public float DinoHealth => data.Health;
        /// <summary>
        /// Health as a fraction of the config's GetMaxDinoHealth() value; for example, 250 / 500 =
        /// 0.5.
        /// </summary>
        [Binding] public float DinoHealthProgress => HaveHealth ? (data.Health) / _config.GetMaxDinoHealth() : 0;

        /// <summary>
        /// Places the current stat between the baseline from the store item's config (MinHealth or
        /// MinArmor) and the maximum for the dino's BaseId. For example, health 200, minimum 100
        /// and maximum 300 give (200 − 100) / (300 − 100) = 0.5. Level 1 always returns 0. Dinos
        /// without a health bar use max armor in the same way.
        /// </summary>
        [Binding]
        public float DinoHealthProgressForUpgrade
        {
            get
            {
                if (DinoPrice.Item.Level == 1)
                {
                    return 0;
                }

                if (HaveHealth)
                {
                    var currentHealth = data.Health;
                    var minHP        = MinHealth;
                    var maxHP        = _config.GetMaxDinoHealth(data.BaseId);
                    return (currentHealth - minHP) / (maxHP - minHP);
                }
                else
                {
                    var currentArmor = data.GetMaxArmor();
                    var minArmor     = MinArmor;
                    var maxArmor     = _config.GetMaxDinoArmor(data.BaseId);
                    return (currentArmor - minArmor) / (maxArmor - minArmor);
                }
            }
        }

        [Binding] public float DinoSpeed => data.MoveSpeed;
        [Binding] public bool HaveShield => DinoShield > 0;
        [Binding] public float DinoShield => data.GetMaxShield();
        /// <summary>
        /// Shield and non-HP armor bars divide by the value GetMaxDinoValue returns for the given
        /// selector.
        /// </summary>
        [Binding] public float DinoShieldProgress => HaveShield ? data.GetMaxShield() / _config.GetMaxDinoValue(cfg => cfg.GetMaxShield()) : 0;
        [Binding] public bool HaveArmor => data.GetMaxArmor() > 0 || data.UseHpAsArmor;
        /// <summary>
        /// With UseHpAsArmor, both the armor value and the armor bar come from health; for example,
        /// health 400 against a maximum of 800 fills the armor bar to 0.5.
        /// </summary>
        [Binding] public float DinoArmor => data.UseHpAsArmor ? DinoHealth : data.GetMaxArmor();
        [Binding] public float DinoArmorProgress => HaveArmor ? (data.UseHpAsArmor ? DinoHealth / _config.GetMaxDinoHealth() : data.GetMaxArmor() / _config.GetMaxDinoValue(cfg => cfg.GetMaxArmor())) : 0;
        [Binding] public float DinoDamage => data.BiteDamage;
        [Binding] public float DinoBiteRange => data.BiteRange;

        /// <summary>
        /// During an upgrade, shows the remaining time from the profile, truncated to whole
        /// seconds. Otherwise it shows how long the next upgrade would take, or an empty string
        /// when _nextUpgrade is null.
        /// </summary>
        [Binding]
        public string TimeToEndUpgrading
        {
            get
            {
                int seconds;
                if (IsDuringUpgrade && DinoPrice.Hangar != null)
                {
                    seconds = (int) _profileProvider.Profile.GetUpgradeTime(_timeProvider, DinoPrice.Hangar);
                }
                else
                {
                    if (_nextUpgrade == null)
                        return string.Empty;
                    
                    seconds = _nextUpgrade.UpgradeTime;
                }

                return TimeSpan.FromSeconds(seconds).ToTimerText();
            }
        }
        
        /// <summary>
        /// Baseline stats come from the config of the store item's ItemId and anchor the progress
        /// ratios.
        /// </summary>
        private float MinHealth => _config.Get<DinoConfigData>(DinoPrice.StoreItem.ItemId).Health;
        private float MinArmor => _config.Get<DinoConfigData>(DinoPrice.StoreItem.ItemId).GetMaxArmor();

        /// <summary>
        /// Config for the upgrade preview; every upgrade delta and preview ratio returns 0 while it
        /// is null.
        /// </summary>
        private DinoConfigData _nextUpgrade;

        /// <summary>
        /// Same baseline-to-maximum ratio, applied to the next level's health. For example, next
        /// health 250, minimum 100 and maximum 300 give 150 / 200 = 0.75.
        /// </summary>
        [Binding]
        public float HealthUprgadeProgress
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                float minHP = MinHealth;
                return (float)(_nextUpgrade.Health - minHP) / (_config.GetMaxDinoHealth(DinoPrice.Item.BaseId) - minHP);
            }
        }

        /// <summary>
        /// The delta properties share one guard: they return 0 on the last level, without a next
        /// config, or for an unowned dino. Otherwise they return next minus current; for example,
        /// health 250 against 200 gives 50.
        /// </summary>
        [Binding]
        public float HealthUprgadeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                return _nextUpgrade.Health - DinoHealth;
            }
        }

        [Binding]
        public float SpeedUpgradeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                return _nextUpgrade.MoveSpeed - DinoSpeed;
            }
        }

        [Binding]
        public float BiteDamageUpgradeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                return _nextUpgrade.BiteDamage - DinoDamage;
            }
        }

        [Binding]
        public float BiteRangeUpgradeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                return _nextUpgrade.BiteRange - DinoBiteRange;
            }
        }

        /// <summary>
        /// Shows the upgrade-duration panel only for an owned dino that has a next step and is not
        /// currently upgrading.
        /// </summary>
        [Binding]
        public bool IsWillTakeTimePanelNeeded
        {
            get { return !IsDuringUpgrade && !IsOnLastLevel && _nextUpgrade != null && DinoPrice.Hangar != null; }
        }

        /// <summary>
        /// UseHpAsArmor dinos report the health delta as their armor delta. Otherwise, a next level
        /// with no armor (maximum 0) gives 0 rather than a negative drop.
        /// </summary>
        [Binding]
        public float ArmorUpgradeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                if (data.UseHpAsArmor)
                {
                    return HealthUprgadeDelta;
                }

                var maxArmor = _nextUpgrade.GetMaxArmor();
                return maxArmor > 0 ? maxArmor - DinoArmor : 0;
            }
        }

        /// <summary>
        /// Same rule as armor: a next level without a shield gives 0.
        /// </summary>
        [Binding]
        public float ShieldUpgradeDelta
        {
            get
            {
                if (IsOnLastLevel || _nextUpgrade == null || DinoPrice.Hangar == null)
                {
                    return 0;
                }

                var maxShield = _nextUpgrade.GetMaxShield();
                return maxShield > 0 ? maxShield - DinoShield : 0;
            }
        }

        [Binding]
        public void OnBackButtonClick()
        {
            _backButton.OnButtonClick();
        }

        [Binding]
        public void OnBuyButtonClick()
        {
            // Passes OnDinoChanged to the buy flow as its callback, so the screen can refresh
            // through the same handler as a selection change.
            _metaUi.ExecuteBuy(DinoPrice, OnDinoChanged);
        }

        private void OnBoughtItem(string uid)
        {
            // Only records the uid the profile reports for the latest purchase.
            _boughtItenUid = uid;
        }

        private void SubscribeWeaponCard()
        {
            foreach (var weaponCard in WeaponsCard)
            {
                weaponCard.cardClick += OnWeaponCardClick;
            }
        }

        /// <summary>
        /// After this, every card is unhooked and disposed, and the list is empty.
        /// </summary>
        private void UnsubscribeWeaponCard()
        {
            foreach (var weaponCard in WeaponsCard)
            {
                weaponCard.cardClick -= OnWeaponCardClick;
                weaponCard.Dispose();
            }

            WeaponsCard.Clear();
        }

        /// <summary>
        /// Always empties the list first. Only an unowned dino gets new cards: one for each weapon
        /// the provider lists for its store entry, with the light flag taken from that weapon's
        /// data. An owned dino ends with an empty list. Cards created here are not hooked to
        /// OnWeaponCardClick by this method.
        /// </summary>
        private void RefreshWeaponSlots()
        {
            UnsubscribeWeaponCard();

            if (DinoPrice.Hangar == null)
            {
                var buyWeapons = _weaponsProvider.GetDinoWeapons(DinoPrice);
                foreach (var weapon in buyWeapons)
                {
                    WeaponCardViewModel cardView = new WeaponCardViewModel(_factory, _config, _timeProvider,
                        _profileProvider, weapon, weapon.GetInstance().GetData().IsLight());
                    WeaponsCard.Add(cardView);
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch each time. Abilities with VisibleInInfo false are skipped, and a
        /// null DinoPrice leaves the list empty.
        /// </summary>
        private void RefreshAbilitiesList()
        {
            Abilities.Clear();
            if (DinoPrice != null)
            {
                foreach (var value in DinoPrice.Item.AbilitiesData)
                {
                    if (value.VisibleInInfo)
                    {
                        var abilityViewModel = new HangarAbilityViewModel(_resourceFactory);
                        abilityViewModel.SetIcon(value.IconPath);
                        abilityViewModel.Description = value.Description;
                        Abilities.Add(abilityViewModel);
                    }
                }
            }
        }

        private void OnWeaponCardClick(IStoreWeaponEntity weaponInstance)
        {
            _metaUi.OpenInfoScreen(weaponInstance);
        }

        private string _currencyIcoPath;
        private float _time;
        private bool _disposed;

        /// <summary>
        /// Passing the same path again does nothing. Otherwise the transparent placeholder shows at
        /// once and is replaced when the factory delivers the sprite; a null or empty path keeps
        /// the placeholder.
        /// </summary>
        public void SetCurrencyIcon(string iconPath)
        {
            if (_currencyIcoPath == iconPath)
                return;
            _currencyIcoPath = iconPath;

            CurrencyIco = TransparencySprite.Sprite;
            if (!string.IsNullOrEmpty(_currencyIcoPath))
                _factory.Instantiate<Sprite>(_currencyIcoPath, TransparencySprite.Sprite)
                    .Then(sprite => CurrencyIco = sprite);
        }
    }
}
