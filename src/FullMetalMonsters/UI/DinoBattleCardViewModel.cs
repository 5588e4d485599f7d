/*
 * View model of one spawn card. It holds the card's monster and rarity, exposes bound flags for
 * the destroyed, clickable and selected states, and reports its slot byte through OnButtonClick
 * when clicked while clickable. The owner can call UpdateCard to reuse the card for another
 * monster without creating a new one.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// One monster card of the spawn panel; clicking it reports the card's hangar slot.
    /// </summary>
    [Binding]
    public class DinoBattleCardViewModel : ViewModel
    {
        /// <summary>
        /// Set at construction; UpdateCard changes the monster but never the slot.
        /// </summary>
        private readonly byte _slot;
        private bool _isDestroyed;
        private bool _isClickable;
        private bool _isSelect;

        public DinoBattleCardViewModel(DinoInstance dinoInstance, IResourceFactory resourceFactory, byte slot, RareLevel rareLevel)
        {
            _slot = slot;
            UpdateCard(dinoInstance, rareLevel);
        }

        public event Action<byte> OnButtonClick;

        public DinoInstance DinoInstance { get; private set; }

        [Binding]
        public string Name => DinoInstance.GetData().LidName;

        [Binding]
        public RareLevel RareLevel { get; private set; }

        [Binding]
        public bool IsDestroyed
        {
            get => _isDestroyed;
            set
            {
                // Raises a notice on every set, even when the value is unchanged.
                _isDestroyed = value;
                OnPropertyChanged(nameof(IsDestroyed));
            }
        }

        [Binding]
        public bool IsClickable
        {
            get => _isClickable;
            set
            {
                _isClickable = value;
                OnPropertyChanged(nameof(IsClickable));
            }
        }

        [Binding]
        public bool IsSelect
        {
            get => _isSelect;
            set
            {
                _isSelect = value;
                OnPropertyChanged(nameof(IsSelect));
            }
        }

        public void UpdateCard(DinoInstance dinoInstance, RareLevel rareLevel)
        {
            DinoInstance = dinoInstance;
            RareLevel = rareLevel;
            // Name has no setter, so its notice must be raised here for bindings to read it again.
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(RareLevel));
        }

        [Binding]
        public void ButtonClick()
        {
            // Clicks on a non-clickable card are dropped.
            if (IsClickable)
                OnButtonClick?.Invoke(_slot);
        }
    }
}
