/*
 * Turns a store weapon entry into a bindable offer item. The constructor fetches the weapon config
 * by the entry's ItemId and wraps it in WeaponParametersInfo, which then supplies the level, name
 * and light or heavy class. It starts two icon loads, one for the weapon picture and one for its
 * damage type, and turns the entry's feature ids into description view models. A toggle shows or
 * hides the parameter panel, and clicks go to the delegate given by the creator.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class ActionWeaponEntityViewModel : ViewModel, IBaseActionEntityInterface, IDisposable
    {
        [Binding]
        public int Level => ParametersInfo.Level;

        [Binding]
        public IWeaponParametersInfo ParametersInfo { get; }

        [Binding]
        public bool IsLight => ParametersInfo.Data.IsLight();

        /// <summary>
        /// Derived from IsLight, so a weapon is always exactly one of light or heavy.
        /// </summary>
        [Binding]
        public bool IsHeavy => !IsLight;

        private readonly Action _clickCall;

        private Sprite _damageTypeIcon = TransparencySprite.Sprite;
        private bool _isParametersVisible;
        private bool _disposed;

        [Binding]
        public bool IsParametersVisible
        {
            get => _isParametersVisible;
            set
            {
                if (value == _isParametersVisible)
                    return;
                _isParametersVisible = value;
                OnPropertyChanged();
            }
        }

        private Sprite _weaponIcon = TransparencySprite.Sprite;
        [Binding]
        public Sprite WeaponIcon
        {
            get => _weaponIcon;
            set
            {
                // After Dispose, both icon setters drop sprites from loads that finish late.
                if (_disposed)
                    return;
                if (Equals(value, _weaponIcon))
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
                if (Equals(value, _damageTypeIcon))
                    return;
                _damageTypeIcon = value;
                OnPropertyChanged();
            }
        }

        public ActionWeaponEntityViewModel(OfferBankCard actionViewModel, StoreWeaponConfigData storeConfigData, int count, Action clickCall)
        {
            _clickCall = clickCall;
            var data = actionViewModel.ConfigService.Get<WeaponConfigData>(storeConfigData.ItemId);
            ParametersInfo = new WeaponParametersInfo(data, actionViewModel.ConfigService);
            // The two loads run independently. Whichever finishes first updates its own icon, and
            // until then each icon stays the transparent placeholder.
            actionViewModel.ResourceFactory.
                Instantiate(ParametersInfo.DamageTypeIconPath, TransparencySprite.Sprite).
                Then(sprite => DamageTypeIcon = sprite).
                Done();
            actionViewModel.ResourceFactory.
                Instantiate(ParametersInfo.OfferIconPath, TransparencySprite.Sprite).
                Then(sprite => WeaponIcon = sprite).
                Done();
            // Blank feature ids are skipped, and every other id is looked up as a
            // DescriptionConfigData. For example, three features of which one is empty and one is
            // null yield a single description.
            Abilities = new ObservableList<DescriptionViewModel>(
                storeConfigData.Features.
                    Where(u=> !string.IsNullOrEmpty(u)).
                    Select(weaponFeature => new DescriptionViewModel(
                        actionViewModel.ConfigService.Get<DescriptionConfigData>(weaponFeature),
                        actionViewModel.ResourceFactory)));
            Count = count;
            IsSpecial = actionViewModel.IsSpecial;
        }

        [Binding]
        public bool IsSpecial { get; }
        /// <summary>
        /// Assigned by the creator through an object initializer after the constructor has run.
        /// </summary>
        [Binding]
        public bool IsPrimary { get; set; }
        [Binding]
        public string Name => ParametersInfo.Name;
        [Binding]
        public int Count { get; }

        [Binding]
        public ObservableList<DescriptionViewModel> Abilities { get; }

        [Binding]
        public void ClickCallback()
        {
           _clickCall();
        }

        [Binding]
        public void SwitchParameters()
        {
            IsParametersVisible = !IsParametersVisible;
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
