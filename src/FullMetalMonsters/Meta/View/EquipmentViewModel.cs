/*
 * A Unity view model, bound through UnityWeld and filled by Zenject, for the equipment screen. It
 * shows the selected dino's level, type and name and lets the player equip a weapon and move
 * between dinos. It keeps no selection of its own: it reads and writes SelectedDino on the hangar
 * model and recomputes its bound properties from it. When the hangar model raises DinoChanged,
 * every binding is refreshed.
 */
using System;
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class EquipmentViewModel : BaseScreenUiViewModel, IScreenUi
    {
        [Inject] LoadingViewModel _loading;
        [Inject] IProfileEditor _profileEditor;
        [Inject] IHangarModel _hangarModel;
        [Inject] EquipmentStoreWeaponPanelViewModel _storePanel;

        /// <summary>
        /// Backing value for IsEquipButtonEnabled; the setter raises a change notice so the bound
        /// button follows it.
        /// </summary>
        private bool _isEquipButtonEnabled;
        
        /// <summary>
        /// Subscribes to DinoChanged, then calls UpdateDino once so the bindings show the current
        /// dino before any change event arrives.
        /// </summary>
        [Inject]
        void InjectDependencies(IHangarModel hangarModel)
        {
            _hangarModel = hangarModel;
            _hangarModel.DinoChanged += UpdateDino;

            UpdateDino();
        }

        private void OnDestroy()
        {
            // Removes the handler so the hangar model stops calling into this object once it is
            // destroyed.
            _hangarModel.DinoChanged -= UpdateDino;
        }

        void UpdateDino()
        {
            this.AllProperiesChange();
        }

        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.EquipmentScreen;
        public bool ShowDino => true;
        public bool IsBattleAvailable => true;

        [Binding]
        public bool IsEquipButtonEnabled
        {
            get => _isEquipButtonEnabled;
            set
            {
                _isEquipButtonEnabled = value;
                OnPropertyChanged(nameof(IsEquipButtonEnabled));
            }
        }

        [Binding]
        public void EquipWeapon()
        {
            // Returns without acting when the button is disabled, even if a binding still calls
            // this method.
            if (!IsEquipButtonEnabled)
            {
                return;
            }

            // Equips inside the loading wrapper, passing the selected dino's instance, the current
            // weapon slot and the weapon chosen in the store panel.
            _loading.ExecuteWithLoading(() =>
            {
                return _profileEditor.EquipWeapon(_hangarModel.SelectedDino.DinoPrice.GetInstance(),
                    _hangarModel.CurrentWeaponSlot, _storePanel.WeaponToEquip.GetInstance());
            });
        }

        [Binding] public bool IsUpgradeEnabled => false;
        [Binding] public int UpgradePrice => 0;
        [Binding] public Sprite UpgradeIcon => TransparencySprite.Sprite;

        [Binding]
        public void UpgradeDinoClicked()
        {
            throw new NotImplementedException("We removed upgrade button from here");
        }

        private int GetDinoIndex()
        {
            // Counts only dinos whose DinoPrice.Hangar is set. For example, with A (hangar), B
            // (none), C (hangar) and C selected, this returns 1. If the selected dino is not
            // found, it returns the last counted index, or -1 when none have a hangar.
            int i = -1;
            foreach (var u in _hangarModel.Dinos)
            {
                if (u.DinoPrice.Hangar != null)
                {
                    i++;
                    if (_hangarModel.SelectedDino == u)
                    {
                        return i;
                    }
                }
            }

            return i;
        }

        private DinoStoreCardView GetDinoByIndex(int index)
        {
            // Uses the same filtering as GetDinoIndex, so the indexes match. An index with no
            // match gives null.
            int i = -1;
            foreach (var u in _hangarModel.Dinos)
            {
                if (u.DinoPrice.Hangar != null)
                {
                    i++;
                    if (index == i)
                    {
                        return u;
                    }
                }
            }

            return null;
        }

        private int GetTotalCount()
        {
            return _hangarModel.Dinos.Count(u => u.DinoPrice.Hangar != null);
        }

        [Binding]
        public string Level => _hangarModel.SelectedDino.InstanceLevel.ToString();

        [Binding]
        public string Type => _hangarModel.SelectedDino.DinoPrice.Item.TypeLid;

        [Binding]
        public string Name => _hangarModel.SelectedDino.DinoPrice.Item.LidName;

        [Binding]
        public bool HaveLeftButton => GetDinoIndex() > 0;

        /// <summary>
        /// With three hangar dinos and index 2 selected, 2 &lt; 2 is false, so the right arrow is
        /// hidden.
        /// </summary>
        [Binding]
        public bool HaveRightButton => GetDinoIndex() < GetTotalCount() - 1;

        [Binding]
        public void ClickPrevious()
        {
            // The arrow flags are raised after the selection changes, so they are recomputed from
            // the new index.
            _hangarModel.SelectedDino = GetDinoByIndex(GetDinoIndex() - 1);
            OnPropertyChanged(nameof(HaveLeftButton));
            OnPropertyChanged(nameof(HaveRightButton));
        }

        [Binding]
        public void ClickNext()
        {
            _hangarModel.SelectedDino = GetDinoByIndex(GetDinoIndex() + 1);
            OnPropertyChanged(nameof(HaveLeftButton));
            OnPropertyChanged(nameof(HaveRightButton));
        }
    }


}
