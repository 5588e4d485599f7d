/*
 * Drives the flight ability in one of two control modes chosen by the match settings. In
 * one-button mode, UpdateViewModel hands the state to the embedded button view model, which is
 * given the same factory, state and click callback. In the other mode, the up and down bound
 * inputs set flags in a FlightAbilityInput, and every update reports to the callback whether
 * either flag is set. Init must run with non-null settings before DestroyViewModel, which
 * unsubscribes from their change event.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudAbilityFlightViewModel : HudAbilityViewModel, IHudAbility
    {
        private FlightAbilityInput _input = new FlightAbilityInput();
        private bool _up;
        private bool _down;
        private MatchSettings _matchSettings;

        public override AbilityInput Input => _input;

        public override bool HaveAdditionalData => true;

        [SerializeField]
        private HudAbilityButtonViewModel _oneButtonVM;

        [Binding]
        public bool OneButtonControlType => _matchSettings?.FlyByOneButton ?? true;

        [Binding]
        public bool IsUpButtonClick
        {
            get => false;
            // Writing true adds the Up flag and writing false clears it. The getter always reads
            // false.
            set => _input.Value = _input.Value.Set(FlightAbilityInput.Direction.Up, value);
        }

        [Binding]
        public bool IsDownButtonClick
        {
            get => false;
            set => _input.Value = _input.Value.Set(FlightAbilityInput.Direction.Down, value);
        }

        public void Init(IResourceFactory factory, AbilityState state, Action<bool, bool, AbilityInput, AbilityState.AbilitiesMask> clickCall, MatchSettings matchSettings)
        {
            Init(factory, state, clickCall);
            _oneButtonVM.Init(factory, state, clickCall);
            _matchSettings = matchSettings;
            _matchSettings.OnMatchSettingsChange += OnMatchSettingsChange;
            // Raised once at setup so bindings read the mode from the settings just received.
            OnMatchSettingsChange();
        }

        private void OnMatchSettingsChange()
        {
            OnPropertyChanged(nameof(OneButtonControlType));
        }

        public override void UpdateViewModel(CooldownedAbility state, AbilityConfigData config)
        {
            if (OneButtonControlType)
            {
                _oneButtonVM.UpdateViewModel(state, config); 
                return;
            }

            var down = _input.Value.HasFlag(FlightAbilityInput.Direction.Down);
            var up = _input.Value.HasFlag(FlightAbilityInput.Direction.Up);
            var active = down || up;
            // Sent on every update, not only on change, so the receiver sees false once both
            // buttons are released.
            _clickCall?.Invoke(active, HaveAdditionalData, _input, State.GetTypeId());
        }

        /// <summary>
        /// Unsubscribes before destroying so the settings object keeps no handler pointing at a
        /// destroyed view.
        /// </summary>
        public void DestroyViewModel()
        {
            _matchSettings.OnMatchSettingsChange -= OnMatchSettingsChange;
            Destroy(gameObject);
        }
    }
}
