/*
 * Weapon details screen built on the weapon view model. When it is enabled it shows the hangar
 * model's selected dino weapon, and Update refreshes the timer bindings every frame. Showing and
 * hiding only toggle the canvas, and Awake starts it hidden. Close and buy clicks are routed to
 * the header back button and the meta UI, and UpdateProfile reloads the shown weapon by instance
 * Uid after profile changes.
 */
using System;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;
using System.Linq;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class WeaponInfoScreen : WeaponDataViewModel, IScreenUi, IProfileObserver
    {
        private IHangarModel _hangarModel;
        
        [Inject]
        private HeaderBackButtonViewModel _backButton;
        [Inject]
        private IStoreService _provider;
        [Inject]
        private IStoreScreenWeaponsProvider _weaponsProvider;
        [SerializeField]
        private Canvas _canvas;
        [Inject]
        private MetaUIViewModel _metaUi;

        [Inject]
        private void InjectDependencies(IHangarModel model)
        {
            _hangarModel = model;
        }

        private void OnEnable()
        {
            SetWeapon(_hangarModel.SelectedDinoWeapon.WeaponPrice);
        }

        private void Update()
        {
            UpdateTimers();
        }

        public void SetWeapon(IStoreWeaponEntity weaponEntity)
        {
            UpdateWeaponInfo(weaponEntity);
        }
        
        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.WeaponInfoScreen;
        public bool ShowDino => false;
        public bool IsBattleAvailable => false;
        /// <summary>
        /// Visible only when the object is active and the canvas is also enabled.
        /// </summary>
        public bool IsVisible => gameObject.activeInHierarchy && _canvas.enabled;

        private void Awake()
        {
            Hide();
        }

        public void Show()
        {
            _canvas.enabled = true;
        }

        public void Hide()
        {
            _canvas.enabled = false;
        }
        
        /// <summary>
        /// Shown for an unowned weapon that offers neither buy button, which happens when a level
        /// requirement blocks the purchase, or for an owned weapon at its last level.
        /// </summary>
        [Binding]
        public bool IsCloseButtonVisible => (Current.Hangar == null && !IsHardBuyButtonNeeded
                                             && !IsSoftBuyButtonNeeded) 
                                            || (Current.Hangar != null && IsOnLastLevel);

        /// <summary>
        /// For an owned weapon, counts stored copies sharing its base id and hangar data id,
        /// leaving out equipped ones; an unowned weapon reports 1.
        /// </summary>
        [Binding]
        public int CountInStorage =>
            Current.Hangar != null ?
                _weaponsProvider.GetWhere(u => u.Item.BaseId == Current.Item.BaseId              //Не учитывание
                                               && (u.Hangar == null ||  !ProfileProvider.Profile.IsEquipped(u.GetInstance())))  //текущую позицию
                    .Count(u => u.Hangar != null && u.Hangar.DataId == Current.Hangar.DataId) : 1; 
        [Binding]
        public bool IsMoreThanOne => CountInStorage > 1;
        
        [Binding]
        public void OnCloseButtonClick()
        {
           _backButton.OnButtonClick();
        }
        
        [Binding]
        public void OnBuyButtonClick()
        {
            // Computed before the purchase runs, so leaving the screen depends on the state before
            // buying: an unowned weapon that the player can afford.
            var canBack = Current.Hangar == null && Current.HasEnoughCurrency;
            
            _metaUi.ExecuteBuy(Current, () => {});

            if (canBack)
            {
                _backButton.OnButtonClick();
            }
        }
        
        /// <summary>
        /// Looks the weapon up by Uid among owned weapons first, then among store weapons; if
        /// neither has it, the current data stays shown.
        /// </summary>
        public void UpdateProfile()
        {
            var uid = Current?.GetInstance()?.Uid;
            
            if (uid != null)
            {
                var weapon = _hangarModel.Weapons.Find(u =>  u.WeaponPrice.GetInstance().Uid == uid)
                    ?? _hangarModel.StoreWeapons.FirstOrDefault(u =>  u.WeaponPrice.GetInstance().Uid == uid);
                
                if (weapon != null)
                {
                    SetWeapon(weapon.WeaponPrice);
                }
            }
        }
    }
}
