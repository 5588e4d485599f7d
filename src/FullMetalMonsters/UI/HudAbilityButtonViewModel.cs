/*
 * Backs one ability button on the HUD with bindable properties, each of which raises a change
 * notification only when its value actually differs. UpdateViewModel is the main entry point. It
 * turns the ability state and config into timer, bar, charge and enabled flags, and it takes one
 * path for dash state and another for every other ability. It finishes by calling SetIcon, which
 * loads the icon asynchronously through the factory that Init stored in the base class. Clicks
 * from the view reach the stored callback through the Clicked setter.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudAbilityButtonViewModel : HudAbilityViewModel, IDisposable
    {
        private string _iconPath;
        /// <summary>
        /// Starts as the transparent placeholder so the bound image has a sprite before any icon
        /// loads.
        /// </summary>
        private Sprite _icon = TransparencySprite.Sprite;
        private string _description;
        /// <summary>
        /// Set by Dispose. Only the IsHide and Icon setters check it, so after disposal those two
        /// ignore new values while the other properties still change and notify.
        /// </summary>
        private bool _disposed;
        private bool _isButtonActive;
        private bool _hasCharges;
        private bool _isCooldownTimerActive;
        private int _cooldownTimer;
        private float _cooldownTimerNormalized;
        private bool _isHide;

        [Binding]
        public bool IsHide
        {
            get => _isHide;
            set
            {
                if (_isHide == value || _disposed) return;
                _isHide = value;
                OnPropertyChanged(nameof(IsHide));
            }
        }

        [Binding]
        public string Description
        {
            get => _description;
            set
            {
                if (_description == value) return;
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// The getter always reads false. Each write from the view is forwarded to the click
        /// callback with the written value, HaveAdditionalData, Input and the type id of State.
        /// Nothing happens until Init has set a callback.
        /// </summary>
        [Binding]
        public bool Clicked
        {
            get => false;
            set => _clickCall?.Invoke(value, HaveAdditionalData, Input, State.GetTypeId());
        }

        [Binding]
        public Sprite Icon
        {
            get => _icon;
            set
            {
                if (Equals(value, _icon) || _disposed) return;
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        [Binding]
        public bool IsButtonActive
        {
            get => _isButtonActive;
            set
            {
                if (value == _isButtonActive) return;
                _isButtonActive = value;
                OnPropertyChanged(nameof(IsButtonActive));
            }
        }

        [Binding]
        public bool HasCharges
        {
            get => _hasCharges;
            set
            {
                if (value == _hasCharges) return;
                _hasCharges = value;
                OnPropertyChanged(nameof(HasCharges));
            }
        }

        [Binding]
        public bool IsCooldownTimerActive
        {
            get => _isCooldownTimerActive;
            set
            {
                if (value == _isCooldownTimerActive) return;
                _isCooldownTimerActive = value;
                OnPropertyChanged(nameof(IsCooldownTimerActive));
            }
        }

        [Binding]
        public int CooldownTimer
        {
            get => _cooldownTimer;
            set
            {
                if (value.Equals(_cooldownTimer)) return;
                _cooldownTimer = value;
                OnPropertyChanged(nameof(CooldownTimer));
            }
        }

        [Binding]
        public float CooldownTimerNormalized
        {
            get => _cooldownTimerNormalized;
            set
            {
                if (value.Equals(_cooldownTimerNormalized)) return;
                _cooldownTimerNormalized = value;
                OnPropertyChanged(nameof(CooldownTimerNormalized));
            }
        }

        private bool _charge0Active;

        [Binding]
        public bool Charge0Active
        {
            get => _charge0Active;
            set
            {
                if (value == _charge0Active) return;
                _charge0Active = value;
                OnPropertyChanged(nameof(Charge0Active));
            }
        }

        private bool _charge1Active;

        [Binding]
        public bool Charge1Active
        {
            get => _charge1Active;
            set
            {
                if (value == _charge1Active) return;
                _charge1Active = value;
                OnPropertyChanged(nameof(Charge1Active));
            }
        }

        private bool _charge2Active;

        [Binding]
        public bool Charge2Active
        {
            get => _charge2Active;
            set
            {
                if (value == _charge2Active) return;
                _charge2Active = value;
                OnPropertyChanged(nameof(Charge2Active));
            }
        }

        private bool _charge0Available;

        [Binding]
        public bool Charge0Available
        {
            get => _charge0Available;
            set
            {
                if (value == _charge0Available) return;
                _charge0Available = value;
                OnPropertyChanged(nameof(Charge0Available));
            }
        }

        private bool _charge1Available;

        [Binding]
        public bool Charge1Available
        {
            get => _charge1Available;
            set
            {
                if (value == _charge1Available) return;
                _charge1Available = value;
                OnPropertyChanged(nameof(Charge1Available));
            }
        }

        private bool _charge2Available;

        [Binding]
        public bool Charge2Available
        {
            get => _charge2Available;
            set
            {
                if (value == _charge2Available) return;
                _charge2Available = value;
                OnPropertyChanged(nameof(Charge2Available));
            }
        }

        public void SetIcon(string iconPath)
        {
            // Returning early on an unchanged path lets UpdateViewModel call this on every update
            // without reloading or flashing the placeholder.
            if (_iconPath == iconPath) return;
            _iconPath = iconPath;

            // The placeholder goes up at once so the previous icon is not left showing while the
            // new one loads. A null or empty path leaves the placeholder in place.
            Icon = TransparencySprite.Sprite;
            if (!string.IsNullOrEmpty(_iconPath))
            {
                // The load finishes later, so a sprite is shown only while its path is still the
                // current one.
                var path = _iconPath;
                _factory.Instantiate<Sprite>(path, TransparencySprite.Sprite).Then(sprite =>
                {
                    if (_iconPath == path) Icon = sprite;
                });
            }
        }

        public void Dispose()
        {
            // Only raises the flag and releases nothing. An icon load still pending finishes
            // later, and the Icon setter then drops its sprite.
            _disposed = true;
        }

        public override bool HaveAdditionalData => false;


        /// <summary>
        /// One AbilityInput is created with the view model and handed to every click callback.
        /// </summary>
        public override AbilityInput Input { get; } = new AbilityInput();

        public override void UpdateViewModel(CooldownedAbility state, AbilityConfigData config)
        {
            // This is a provisional value. The dash branch overwrites it with a charge test, and
            // the other branch reads it back to decide IsButtonActive.
            IsCooldownTimerActive = state.Cooldown > 0;


            if (state is DashState dashState)
            {
                // While a usage cooldown runs, it drives the timer against the config Cooldown.
                // Otherwise the recharge Cooldown is measured against RechargeCooldown. This bar
                // is the remaining fraction, so it falls toward 0. The config must be a
                // DashAbilityConfigData, or the cast yields null and throws.
                if (dashState.UsageCooldown > 0)
                {
                    // CeilToInt rounds up, so a quotient of 1.2 shows as 2 and only a quotient of
                    // 0 or less shows 0.
                    CooldownTimer =
                        Mathf.CeilToInt(dashState.UsageCooldown / config.LogicConfig.SimulationFreq);
                    CooldownTimerNormalized =
                        dashState.UsageCooldown / config.LogicConfig.SimulationFreq /
                        (config as DashAbilityConfigData).Cooldown;
                }
                else
                {
                    CooldownTimer =
                        Mathf.CeilToInt(dashState.Cooldown / config.LogicConfig.SimulationFreq);
                    CooldownTimerNormalized =
                        dashState.Cooldown / config.LogicConfig.SimulationFreq /
                        (config as DashAbilityConfigData).RechargeCooldown;
                }

                // Each charge slot shows when the maximum exceeds its index: with MaxCharges 2,
                // Charge0 and Charge1 are active and Charge2 is not. The Available flags apply the
                // same test to the current charges, so 1 charge out of 2 lights only Charge0.
                int dashMaxCharge = (config as DashAbilityConfigData).MaxCharges;
                Charge2Active = dashMaxCharge > 2;
                Charge1Active = dashMaxCharge > 1;
                Charge0Active = dashMaxCharge > 0;

                Charge2Available = dashState.Charges > 2;
                Charge1Available = dashState.Charges > 1;
                Charge0Available = dashState.Charges > 0;

                HasCharges = true;

                // Pressable only while a charge is held and no usage cooldown is running.
                IsButtonActive = dashState.Charges > 0 && dashState.UsageCooldown == 0;
                // Replaces the Cooldown test made at the top, so the timer shows while any charge
                // is missing, even when Cooldown is 0. Both writes go through the setter, so one
                // update can raise two notifications for this property.
                IsCooldownTimerActive = dashState.Charges < dashMaxCharge;
            }
            else
            {
                // Of the charge flags, this branch writes only Charge0Available, so the others
                // keep whatever values they last had.
                HasCharges = false;


                CooldownTimer = Mathf.CeilToInt(state.Cooldown / config.LogicConfig.SimulationFreq);
                // This bar is the elapsed fraction. If the remaining cooldown divided by
                // SimulationFreq is 0.5 and cd.Cooldown is 2, it reads 1 - 0.25 = 0.75. A config
                // that is not a CooldownedAbilityConfigData shows a full bar.
                CooldownTimerNormalized = config is CooldownedAbilityConfigData cd
                    ? 1f - state.Cooldown / config.LogicConfig.SimulationFreq / cd.Cooldown
                    : 1f;

                // Reads back the value set at the top of the method from state.Cooldown.
                IsButtonActive = !IsCooldownTimerActive;
                Charge0Available = true;
            }

            SetIcon(config.IconPath);
        }
    }
}
