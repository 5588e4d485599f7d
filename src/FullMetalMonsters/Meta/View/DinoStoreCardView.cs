/*
 * Bindable view model for a single dino card in the store, wrapping one IStoreDinoEntity.
 * UpdateCard switches to an entry, starts loading its currency and dino icons behind a transparent
 * placeholder, works out the lock state from the profile level and then announces every property.
 * An icon result is dropped if a different entry has replaced the one it was loaded for, or if the
 * card has been disposed. Card clicks are passed on through OnButtonClick with the entry's dino
 * instance.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class DinoStoreCardView : ViewModel, IStoreDinoCardViewModel, IStoreCardViewModel, IDisposable
    {
        private Sprite _dinoIcon = TransparencySprite.Sprite;
        
        [Binding]
        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                _isSelect = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Most bindings allow for a null DinoPrice, which stays null if the constructor receives a
        /// null entry.
        /// </summary>
        [Binding]
        public string InstanceId => DinoPrice?.GetInstance().Uid;

        /// <summary>
        /// Without an entry, the card falls back to the Normal rarity style.
        /// </summary>
        [Binding]
        public bool IsNormal => DinoPrice == null || DinoPrice.StoreItem.RareLevel == RareLevel.Normal;

        [Binding]
        public bool IsEpic => DinoPrice?.StoreItem.RareLevel == RareLevel.Epic;

        [Binding]
        public bool IsRare => DinoPrice?.StoreItem.RareLevel == RareLevel.Rare;

        [Binding]
        public bool IsLegendary => DinoPrice?.StoreItem.RareLevel == RareLevel.Legendary;

        /// <summary>
        /// Loading is judged by the placeholder: while DinoIcon is still the transparent sprite,
        /// the card reports that it is loading.
        /// </summary>
        [Binding]
        public bool IsLoading => _dinoIcon == TransparencySprite.Sprite;

        /// <summary>
        /// The setter always notifies, including IsLoading, because the loading state depends on
        /// the icon.
        /// </summary>
        [Binding]
        public Sprite DinoIcon
        {
            get { return _dinoIcon; }
            set
            {
                if (_disposed)
                    return;

                _dinoIcon = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        [Binding]
        public bool HasCurrencyIcon => DinoPrice != null && !string.IsNullOrEmpty(DinoPrice.CurrencyIconPath);

        private Sprite _currencyIcon;

        [Binding]
        public Sprite CurrencyIcon
        {
            get { return _currencyIcon; }
            set
            {
                if (_disposed)
                    return;

                if (Equals(value, _currencyIcon))
                    return;

                _currencyIcon = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Cost => DinoPrice == null ? "" : DinoPrice.CurrencyValue;
        [Binding]
        public bool IsLocked { get; set; }
        [Binding]
        public int LevelUnlocked { get; set; }
        [Binding]
        public bool IsClickable { get; set; } = true;
        [Binding]
        public bool CanBeBought => DinoPrice?.Hangar == null;
        
        /// <summary>
        /// Shows 0 when there is no entry.
        /// </summary>
        [Binding]
        public int InstanceLevel => DinoPrice?.GetInstance().GetData().Level??0;
        
        [Binding]
        public bool IsBought => DinoPrice?.Hangar != null;
        
        /// <summary>
        /// Badges appear only on dinos the player doesn't own.
        /// </summary>
        [Binding]
        public bool NewBadge => DinoPrice?.Hangar == null && DinoPrice?.StoreItem.NewBadge == true;

        [Binding]
        public bool ComingSoonBadge => DinoPrice?.Hangar == null && DinoPrice?.StoreItem.ComingSoonBadge == true;

        private bool _isDestroyed;
        private readonly IResourceFactory _factory;

        [Binding]
        public bool IsDestroyed
        {
            get { return _isDestroyed; }
            set
            {
                _isDestroyed = value;
                OnPropertyChanged();
            }
        }

        public IStoreDinoEntity DinoPrice { get; private set; }
        
        public event Action<DinoInstance> OnButtonClick;

        /// <summary>
        /// Ignored while IsClickable is false; otherwise OnButtonClick receives the dino instance,
        /// which requires an entry to be set.
        /// </summary>
        [Binding]
        public void OnCardClick()
        {
            if (!IsClickable)
                return;
            
            OnButtonClick?.Invoke(DinoPrice.GetInstance());
        }

        public DinoStoreCardView(IStoreDinoEntity dinoPrice, PlayerProfile profile, IResourceFactory factory, ITimeProvider timeProvider)
        {
            _factory = factory;
            UpdateCard(dinoPrice, profile);
        }

        /// <summary>
        /// A null entry is ignored and the previous one stays. Each icon callback captures
        /// dinoPrice and compares it by reference, so a load that finishes after a later UpdateCard
        /// with another entry cannot overwrite the newer icon.
        /// </summary>
        public void UpdateCard(IStoreDinoEntity dinoPrice, PlayerProfile profile)
        {
            if (dinoPrice == null)
            {
                return;
            }

            DinoPrice = dinoPrice;

            CurrencyIcon = TransparencySprite.Sprite;
            if (!string.IsNullOrEmpty(DinoPrice.CurrencyIconPath))
                _factory.Instantiate<Sprite>(DinoPrice.CurrencyIconPath, TransparencySprite.Sprite)
                    .Then(sprite => { if (DinoPrice == dinoPrice) CurrencyIcon = sprite; });

            DinoIcon = TransparencySprite.Sprite;
            _factory.Instantiate<Sprite>(DinoPrice.Item.IconPath, TransparencySprite.Sprite)
                .Then(sprite => { if (DinoPrice == dinoPrice) DinoIcon = sprite; });

            // The assignment inside the comparison also sets LevelUnlocked to the required level.
            // With a null profile, the lifted comparison null < n is false, so the card is not
            // locked. For example, profile level 4 against a required level of 6 locks an unowned
            // dino.
            IsLocked      = DinoPrice.Hangar == null && profile?.GetLvl() < (LevelUnlocked = DinoPrice.StoreItem.RequiredLevelForPurchase);
            // Raises notifications for all properties, since the plain auto-properties such as
            // IsLocked don't raise them on their own.
            this.AllProperiesChange();
        }

        private bool _disposed;
        private bool _isSelect;

        public void Dispose()
        {
            // After this, the icon setters ignore late loads.
            _disposed = true;
        }
    }
}
