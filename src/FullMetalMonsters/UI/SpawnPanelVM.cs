/*
 * A view model for the spawn panel, bound to UI through UnityWeld. SetupSlots builds one battle
 * card per non-null dino on its first call and updates the existing cards on later calls. It marks
 * destroyed slots and keeps one selected card. Card clicks and bound buttons go out as events
 * carrying the slot index. Popup flags are reset on enable, and all slots are unlocked on disable.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class SpawnPanelVM : ViewModelMonoBehaviour, ISpawnPanelView
    {
        [Inject] private IResourceFactory _resourceFactory;
        [Inject] private ConfigService _configService;
        [Inject] private IStoreService _storeService;

        private readonly ObservableList<DinoBattleCardViewModel> _dinoCards =
            new ObservableList<DinoBattleCardViewModel>();

        /// <summary>
        /// True until the first SetupSlots finishes; it decides whether cards are created or
        /// updated in place.
        /// </summary>
        private bool _initial = true;
        private bool _needChangeSlot;
        private int _pilotsCount;
        private bool _showPilotPopup;
        private bool _showDinoPopup;
        private bool _autospwnTimerVisible;
        private string _timeToAutospawn;
        private bool _isButtonSpawnVisible;

        [Binding]
        public ObservableList<DinoBattleCardViewModel> DinoCards
        {
            get { return _dinoCards; }
        }

        /// <summary>
        /// Index of the card last passed to SelectCard; it stays unchanged if no card could be
        /// selected.
        /// </summary>
        public byte SelectedSlot { get; private set; }
        public event Action<byte> OnSlotClicked;
        public event Action OnChangeSlotClicked;
        public event Action OnGoToBattleClicked;

        [Binding]
        public void GoToBattleClicked()
        {
            OnGoToBattleClicked?.Invoke();
        }

        [Binding]
        public bool AutospwnTimerVisible
        {
            get => _autospwnTimerVisible;
            set
            {
                if (value == _autospwnTimerVisible)
                {
                    return;
                }

                _autospwnTimerVisible = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string TimeToAutospawn
        {
            get => _timeToAutospawn;
            set
            {
                // Equals is called on the incoming string, so the new value must not be null; an
                // equal text raises no change notification.
                if (value.Equals(_timeToAutospawn))
                {
                    return;
                }

                _timeToAutospawn = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public int PilotsCount
        {
            get => _pilotsCount;
            set
            {
                if (value == _pilotsCount)
                {
                    return;
                }

                _pilotsCount = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the guarded setters above, this one raises a change notification even when the
        /// value is the same.
        /// </summary>
        [Binding]
        public bool ShowPilotPopup
        {
            get { return _showPilotPopup; }
            set
            {
                _showPilotPopup = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowDinoPopup
        {
            get { return _showDinoPopup; }
            set
            {
                _showDinoPopup = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsButtonSpawnVisible
        {
            get => _isButtonSpawnVisible;
            set
            {
                if (value == _isButtonSpawnVisible)
                {
                    return;
                }

                _isButtonSpawnVisible = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Both popups start hidden each time the panel becomes active.
        /// </summary>
        private void OnEnable()
        {
            ShowPilotPopup = false;
            ShowDinoPopup = false;
        }

        /// <summary>
        /// Slot indexes come from positions in config, and deadSlots holds the indexes of destroyed
        /// slots. On later calls each card is found as _dinoCards[i], which assumes the card list
        /// lines up with config.
        /// </summary>
        public void SetupSlots(List<DinoInstance> config, List<byte> deadSlots)
        {
            for (byte i = 0; i < config.Count; i++)
            {
                if (config[i] == null)
                {
                    continue;
                }

                // A dino with no store config gets rare level 0.
                var rareLevel = _configService.GetStoreDinoConfigDataByDinoInstance(config[i])
                    ?.RareLevel ?? 0;
                DinoBattleCardViewModel item;
                if (_initial)
                {
                    item = new DinoBattleCardViewModel(config[i], _resourceFactory, i, rareLevel);
                    item.OnButtonClick += SelectCard;
                    _dinoCards.Add(item);
                }
                else
                {
                    item = _dinoCards[i];
                    item.UpdateCard(config[i], rareLevel);
                }

                // A destroyed card is also made unclickable, so SelectFirstAliveCard and the check
                // below skip it.
                var isDestroyed = deadSlots.Contains(i);
                item.IsDestroyed = isDestroyed;
                item.IsClickable = !isDestroyed;
            }

            // for first run
            if (_initial || SelectedSlot >= DinoCards.Count || !DinoCards[SelectedSlot].IsClickable)
            {
                SelectFirstAliveCard();
            }

            _initial = false;
        }

        /// <summary>
        /// Selects the lowest-index clickable card; if none is clickable, nothing is selected and
        /// no event is raised.
        /// </summary>
        private void SelectFirstAliveCard()
        {
            for (byte i = 0; i < DinoCards.Count; i++)
            {
                if (DinoCards[i].IsClickable)
                {
                    SelectCard(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Exactly one card gets IsSelect, unless index is past the end, in which case every card
        /// is cleared. OnSlotClicked fires even when the same slot is chosen again.
        /// </summary>
        public void SelectCard(byte index)
        {
            for (int i = 0; i < DinoCards.Count; i++)
            {
                DinoCards[i].IsSelect = i == index;
            }

            SelectedSlot = index;
            OnSlotClicked?.Invoke(index);
        }

        /// <summary>
        /// Only makes the card unclickable; a selected card keeps its selection.
        /// </summary>
        public void LockSlot(byte index)
        {
            _dinoCards[index].IsClickable = false;
        }

        public void UnlockSlots()
        {
            foreach (var card in _dinoCards)
            {
                card.IsClickable = true;
            }
        }

        [Binding]
        public bool NeedChangeSlot
        {
            get => _needChangeSlot;
            set
            {
                if (value == _needChangeSlot)
                {
                    return;
                }

                _needChangeSlot = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void ClosePilotPopup()
        {
            ShowPilotPopup = false;
        }

        [Binding]
        public void CloseDinoPopup()
        {
            ShowDinoPopup = false;
        }

        /// <summary>
        /// Locks placed with LockSlot do not outlive the panel being hidden.
        /// </summary>
        void OnDisable()
        {
            UnlockSlots();
        }

        [Binding]
        public void SelectMapPoint()
        {
            OnChangeSlotClicked?.Invoke();
        }
    }
}
