/*
 * A touch HUD view model that turns bound UI buttons into bits of an InputData.ButtonsEnum mask,
 * which Buttons exposes. It also exposes the move joystick and view pane as axes. Strafe mode and
 * joystick behaviour are kept in sync with the shared match settings, through a subscription made
 * in Start and removed in OnDestroy. Ability buttons set their flag and store or clear any extra
 * ability data in AbilitiesData.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class TouchInputView : HudWeaponsInfoViewModel, ITouchInputView
    {
        private bool _showMoveJoystick = true;
        private bool _showFireButton = true;
        private bool _showBottomBar = true;
        private bool _showMenuButton = true;

        private bool _showAbilities = true;
        private bool _showPilots = true;

        /// <summary>
        /// The accumulated input mask; each bound press property sets or clears one or more bits in
        /// it.
        /// </summary>
        private InputData.ButtonsEnum _buttons;

        [SerializeField] private Joystick2Axis _moveJoystick;
        [SerializeField] private ViewPane _viewPane;

        private string _speedLabel;

        List<AbilityInputData> _abilitiesData = new List<AbilityInputData>();

        #region BindingVariables

        [Binding]
        public bool ShowAbilitiesTab
        {
            get => _showAbilities;
            set
            {
                _showAbilities = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowPilots
        {
            get => _showPilots;
            set
            {
                if (value == _showPilots)
                {
                    return;
                }

                _showPilots = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowMoveJoystick
        {
            get => _showMoveJoystick;
            set
            {
                _showMoveJoystick = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowFireButton
        {
            get => _showFireButton;
            set
            {
                _showFireButton = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowBottomBar
        {
            get => _showBottomBar;
            set
            {
                _showBottomBar = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool ShowMenuButton
        {
            get => _showMenuButton;
            set
            {
                _showMenuButton = value;
                OnPropertyChanged();
            }
        }

        private bool _isTargetLocked;
        [Binding]
        public bool IsTargetLocked
        {
            get => _isTargetLocked;
            set
            {
                if (_isTargetLocked == value)
                {
                    return;
                }
                _isTargetLocked = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This and the similar properties below are write-only in effect: the getter always
        /// returns false, and the setter changes only the matching bit.
        /// </summary>
        [Binding]
        public bool NextTarget
        {
            get => false;
            set => _buttons = _buttons.Set(InputData.ButtonsEnum.NextTarget, value);
        }

        [Binding]
        public bool LockTarget
        {
            get => false;
            set => _buttons = _buttons.Set(InputData.ButtonsEnum.LockTarget, value);
        }

        [Binding]
        public bool FireWeaponPressed
        {
            get => false;
            // A single fire press drives both Fire and FireAlt together.
            set
            {
                _buttons = _buttons.Set(InputData.ButtonsEnum.Fire, value);
                _buttons = _buttons.Set(InputData.ButtonsEnum.FireAlt, value);
            }
        }

        /// <summary>
        /// The three ability properties are not bound; ClickAbility sets them.
        /// </summary>
        public bool Ability1ButtonPressed {
            get => false;
            set => _buttons = _buttons.Set(InputData.ButtonsEnum.Ability1, value);
        }

        public bool Ability2ButtonPressed {
            get => false;
            set => _buttons = _buttons.Set(InputData.ButtonsEnum.Ability2, value);
        }
        
        
        public bool Ability3ButtonPressed {
            get => false;
            set => _buttons = _buttons.Set(InputData.ButtonsEnum.Ability3, value);
        }

        public List<AbilityInputData> AbilitiesData => _abilitiesData;

        #endregion

        public IJoystick2Axis Move
        {
            get { return _moveJoystick; }

        }

        public IJoystick2Axis View
        {
            get { return _viewPane; }
        }

        public InputData.ButtonsEnum Buttons
        {
            get { return _buttons; }
            set { _buttons = value; }
        }

        [Binding]
        public bool IsStrafeOn
        {
            get => _matchSettings.IsStrafeEnabled;
            // The value is ignored, and the getter reads the match settings, so setting this only
            // re-notifies the binding.
            set
            {
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsMoveJoystickDynamic
        {
            get { return _moveJoystick.IsDynamic; }
            set
            {
                _moveJoystick.IsDynamic = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public bool IsMoveJoystickAutoreset
        {
            get { return _moveJoystick.Autoreset; }
            set
            {
                _moveJoystick.Autoreset = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void SwitchCruiseControl()
        {
             // Cruise control is the joystick's autoreset flag flipped; the property setter writes
             // it to the joystick and notifies the binding.
             IsMoveJoystickAutoreset = !IsMoveJoystickAutoreset;
        }

        [Binding]
        public void OnSwitchControlPressed()
        {
            // The shared setting is flipped first, then ApplyStrafe copies it into the binding and
            // the ModeStrafe bit.
            _matchSettings.IsStrafeEnabled = !_matchSettings.IsStrafeEnabled;
            ApplyStrafe();
        }

        private void ApplyStrafe()
        {
            IsStrafeOn = _matchSettings.IsStrafeEnabled;
            _buttons = _buttons.Set(InputData.ButtonsEnum.ModeStrafe, _matchSettings.IsStrafeEnabled);
        }

        private void Start()
        {
            // Both handlers run on every settings change. Only ApplyMove is also applied right
            // away here.
            _matchSettings.OnMatchSettingsChange += ApplyStrafe;
            _matchSettings.OnMatchSettingsChange += ApplyMove;
            ApplyMove();
        }

        private void ApplyMove()
        {
            IsMoveJoystickDynamic = _matchSettings.IsDynamicMoveJoystick;
        }

        protected override void ClickAbility(int index, bool isPressed, bool haveAdditionalData, AbilityInput abilityInput, AbilityState.AbilitiesMask mask)
        {
            // Indexes 0 to 2 map to Ability1 to Ability3; any other index is ignored.
            switch (index)
            {
                case 0:
                    Ability1ButtonPressed = isPressed;
                    PutAbilityData(InputData.ButtonsEnum.Ability1, isPressed, haveAdditionalData, abilityInput, mask);
                    break;
                case 1:
                    Ability2ButtonPressed = isPressed;
                    PutAbilityData(InputData.ButtonsEnum.Ability2, isPressed, haveAdditionalData, abilityInput, mask);
                    break;
                case 2:
                    Ability3ButtonPressed = isPressed;
                    PutAbilityData(InputData.ButtonsEnum.Ability3, isPressed, haveAdditionalData, abilityInput, mask);
                    break;
            }
        }
        
        private void PutAbilityData(InputData.ButtonsEnum button, bool isPressed, bool haveAdditionalData, AbilityInput abilityInput, AbilityState.AbilitiesMask abilitiesMask )
        {
            // Data is kept only while the button is held and has extra data; a release or a plain
            // press removes any stored entry for that button.
            if (isPressed && haveAdditionalData)
            {
                _abilitiesData.UpdateAbilityData(button, abilitiesMask, abilityInput);
            }
            else
            {
                _abilitiesData.DeleteAbilityDataByButton(button);
            }
        }

        private void OnDestroy()
        {
            // Undoes the subscriptions from Start.
            _matchSettings.OnMatchSettingsChange -= ApplyStrafe;
            _matchSettings.OnMatchSettingsChange -= ApplyMove;
        }
    }
}
