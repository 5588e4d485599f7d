/*
 * Weapon panel view model that lists every copy of the selected store weapon's base type: the
 * owned storage instances with that base id, then the store entry itself. _currentIndex picks
 * Current, and the arrow buttons step through the list. Each selection pushes weapon info to the
 * base class and toggles the equip button on EquipmentViewModel. The list is rebuilt after
 * injection, on enable, on store-weapon change events, and after a buy or ad reward completes. A
 * dino change reselects the current entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using UnityWeld.Binding;
using Zenject;
using static FullMetalMonsters.Meta.Shared.WeaponInstanceExtension;
using FullMetalMonsters.UI;
using static FullMetalMonsters.Core.Utils;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Advertisement;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class EquipmentStoreWeaponPanelViewModel : WeaponDataViewModel
    {
        private IHangarModel _hangarModel;
        [Inject]
        private HeaderBackButtonViewModel _backButton;
        [Inject]
        private CoroutineRunner _coroutineRunner;
        [Inject]
        private IAdManager _adManager;
        [Inject]
        private IProfileProvider _profileProvider;

        private readonly List<IStoreWeaponEntity> _weaponInstances = new List<IStoreWeaponEntity>();

        private int _currentIndex = 0;

        /// <summary>
        /// An out-of-range index, such as -1 from an IndexOf miss, falls back to the first entry;
        /// the result is null only if the list is empty.
        /// </summary>
        public IStoreWeaponEntity Current => _weaponInstances.ElementAtOrDefault(_currentIndex) ?? _weaponInstances.FirstOrDefault();
        
        /// <summary>
        /// When Current is not owned, the first owned entry is used instead; this is null when no
        /// copy is owned.
        /// </summary>
        public IStoreWeaponEntity WeaponToEquip => Current.Hangar == null ? _weaponInstances.FirstOrDefault(u => u.Hangar != null) : Current;

        [Binding]
        public bool IsLeftButtonNeeded => _currentIndex > 0;
        /// <summary>
        /// With 3 entries this is true at index 0 and 1 and false at index 2.
        /// </summary>
        [Binding]
        public bool IsRightButtonNeeded => _currentIndex < _weaponInstances.Count - 1;
        [Binding]
        public bool IsMoreThanOne => CountInStorage > 1;
        /// <summary>
        /// An unowned entry counts as 1. Otherwise the count is the owned entries whose
        /// Hangar.DataId equals Current's.
        /// </summary>
        [Binding]
        public int CountInStorage => Current.Hangar == null ? 1 : _weaponInstances.Count((u) => u.Hangar != null && u.Hangar.DataId == Current.Hangar.DataId);
        public bool HasToEquip => _weaponInstances.Any(u => u.Hangar != null);

        [Binding]
        public void OnLeftButtonClick()
        {
            // The index moves before the lookup, so this click is valid only while
            // IsLeftButtonNeeded is true; from index 0 the lookup would use -1.
            SelectWeapon(_weaponInstances[--_currentIndex]);
        }

        [Binding]
        public void OnRightButtonClick()
        {
            SelectWeapon(_weaponInstances[++_currentIndex]);
        }

        [Binding]
        public void OnAdButtonClick()
        {
            // Reduces the upgrade time of Current's owned weapon through an ad, then rebuilds the
            // list.
            _adManager.TakeUpgradeReduce(Current.Hangar, Placements.UpgradeTimeSkipInfo).Done(InjectWeapon);
        }

        [Binding]
        public void OnCloseButtonClick()
        {
            _backButton.OnButtonClick();
        }

        [Inject]
        private MetaUIViewModel _metaUi;
        [Binding]
        public virtual void OnBuyButtonClick()
        {
            _metaUi.ExecuteBuy(Current, InjectWeapon);
        }

        [Binding]
        public void OnInfoButtonClick()
        {
            _metaUi.OpenInfoScreen(Current);
        }
        [Inject]
        private void InjectDependencies(IHangarModel source)
        {
            _hangarModel = source;

            _hangarModel.StoreWeaponChanged += InjectWeapon;
            _hangarModel.DinoChanged += DinoChanged;
            // Builds the list at once, so Current is usable right after injection.
            InjectWeapon();
        }

        private void DinoChanged()
        {
            if (Current == null)
                return;

            SelectWeapon(Current);
        }

        private void OnEnable()
        {
            InjectWeapon();
        }

        private void OnDestroy()
        {
            // Without injection there are no subscriptions to remove.
            if (_hangarModel == null)
                return;

            _hangarModel.StoreWeaponChanged -= InjectWeapon;
            _hangarModel.DinoChanged -= DinoChanged;
        }

        private void InjectWeapon()
        {
            _weaponInstances.Clear();

            // Copies are matched on the base id of the weapon currently selected in the store.
            var baseId = _hangarModel.SelectedStoreWeapon.WeaponPrice.Item.BaseId;

            foreach (var weaponInstance in _profileProvider.Profile.Storage.Weapons)
            {
                if (weaponInstance.GetData().BaseId != baseId)
                    continue;

                // Each matching storage instance is mapped to the hangar weapon entry whose price
                // instance is that same object; First requires such an entry to exist.
                _weaponInstances.Add(_hangarModel.Weapons.First(u=>u.WeaponPrice.GetInstance() == weaponInstance).WeaponPrice);
            }
            // The store entry is added last, so owned copies come first and the list is never
            // empty after a rebuild.
            _weaponInstances.Add(_hangarModel.SelectedStoreWeapon.WeaponPrice);

            // Every rebuild resets the selection to index 0.
            SelectWeapon(_weaponInstances[0]);
        }

        private void SelectWeapon(IStoreWeaponEntity weaponInstance)
        {
            // IndexOf returns the first equal entry, or -1 if the entry is absent; Current then
            // falls back to the first entry.
            _currentIndex = _weaponInstances.IndexOf(weaponInstance);
            UpdateWeaponInfo(weaponInstance);

            var equipment =  TryToResolve<EquipmentViewModel>();
            // Equipping is enabled only for an owned entry.
            equipment.IsEquipButtonEnabled = weaponInstance.Hangar != null;
        }

        private void Update()
        {
            // Runs every frame so bound countdowns stay current.
            UpdateTimers();
        }
    }
}
