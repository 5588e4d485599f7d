/*
 * Presents one currency reward inside an offer card as a bindable item with a name, an amount, a
 * primary flag and an icon. The owning offer card supplies the special flag and the resource
 * factory. The icon stays the transparent placeholder until the asynchronous load replaces it.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.StoreActions
{
    [Binding]
    public class ActionCurrencyEntityViewModel : ViewModel, IBaseActionEntityInterface, IDisposable
    {
        [Binding]
        public bool IsSpecial { get; }
        [Binding]
        public bool IsPrimary { get; set; }
        [Binding]
        public string Name { get; }
        [Binding]
        public int Count { get; }

        private bool _disposed;
        private Sprite _icon = TransparencySprite.Sprite;
        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                // After Dispose, a sprite from a load that finishes late is dropped, so a disposed
                // item raises no change.
                if (_disposed)
                    return;
                if (Equals(value, _icon))
                    return;
                _icon = value;
                OnPropertyChanged();
            }
        }

        public ActionCurrencyEntityViewModel(OfferBankCard actionViewModel, CurrencyConfigData data, int count, bool isPrimary)
        {
            IsSpecial = actionViewModel.IsSpecial;
            Name = data.LidName;
            Count = count;
            IsPrimary = isPrimary;
            // Primary items ask the config for the big icon and secondary ones for the small icon.
            // Both getters receive the count, so the chosen sprite can depend on the amount.
            actionViewModel.ResourceFactory.
                Instantiate(isPrimary ? data.GetBigIcon(count) : data.GetSmallIcon(count), TransparencySprite.Sprite).
                Then(sprite => Icon = sprite).
                Done();
        }

        [Binding]
        public void ClickCallback()
        {
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
