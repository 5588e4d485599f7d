/*
 * Exposes the match settings to UnityWeld data binding. Each bound property reads and writes
 * straight through to the injected MatchSettings and raises a change notification so bound widgets
 * refresh. Autofire is stored as one enum value but shown as three boolean flags, so every
 * autofire setter notifies all three. Languages is rebuilt from the localization manager's locales
 * when injection runs. Visibility is local state set by Show and Hide, and while the component is
 * enabled a back-event subscription on the signal bus hides the panel if it is open.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.View;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class MatchSettingsViewModel : ViewModelMonoBehaviour, IScreenUi
    {
        [Inject] private MatchSettings _settings;
        [Inject] private ConfigService _configService;

        /// <summary>
        /// Zenject calls this during injection. Disposing and clearing the list first means a
        /// repeated injection leaves no stale or undisposed language entries in the bound list.
        /// </summary>
        [Inject]
        private void InjectLocalization(IlocalizationManager localizationManager)
        {
            foreach(var vm in Languages)
                vm.Dispose();
            
            Languages.Clear();
            foreach (var locale in localizationManager.Locales)
            {
                Languages.Add(new MatchSettingsLanguageViewModel(localizationManager, locale));
            }
        }
        
        private bool _isVisible;
        
        /// <summary>
        /// Serialized so a scene or prefab can preset it. The IsGameplay setter notifies only when
        /// the value actually changes.
        /// </summary>
        [SerializeField]
        private bool _isGameplay;
        
        [Binding]
        public ObservableList<MatchSettingsLanguageViewModel> Languages { get; } = new ObservableList<MatchSettingsLanguageViewModel>();

        [Binding]
        public bool IsGameplay
        {
            get => _isGameplay;

            set
            {
                if (value == _isGameplay)
                {
                    return;
                }

                _isGameplay = value;
                OnPropertyChanged(nameof(IsGameplay));
            }
        }

        [Binding]
        public bool IsVisible
        {
            get => _isVisible;

            set
            {
                if (value == _isVisible)
                {
                    return;
                }

                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }

        /// <summary>
        /// StableJump, CameraSensitivity and TwoButtonFlyControls write and notify on every set,
        /// even when the value is unchanged. The volume, joystick and FPS setters below skip
        /// unchanged values.
        /// </summary>
        [Binding]
        public bool StableJump
        {
            get { return _settings.StableJump; }
            set
            {
                _settings.StableJump = value;
                OnPropertyChanged(nameof(StableJump));
            }
        }

        [Binding]
        public float CameraSensitivity
        {
            get { return _settings.CameraSensitivity; }
            set
            {
                _settings.CameraSensitivity = value;
                OnPropertyChanged(nameof(CameraSensitivity));
            }
        }

        /// <summary>
        /// Inverted view of FlyByOneButton: setting this to true stores false there, so the UI
        /// shows a two-button toggle while the settings keep a one-button flag.
        /// </summary>
        [Binding]
        public bool TwoButtonFlyControls
        {
            get { return !_settings.FlyByOneButton; }
            set
            {
                _settings.FlyByOneButton = !value;
                OnPropertyChanged(nameof(TwoButtonFlyControls));
            }
        }
        
        /// <summary>
        /// The change check uses float Equals, which is an exact comparison, so a slider moving by
        /// any tiny amount still writes and notifies.
        /// </summary>
        [Binding]
        public float SoundVolume
        {
            get{return _settings.SoundVolume;}
            set
            {
                if (value.Equals(_settings.SoundVolume))
                    return;
                _settings.SoundVolume = value;
                OnPropertyChanged(nameof(SoundVolume));
            }
        }
        
        [Binding]
        public float MusicVolume
        {
            get{return _settings.MusicVolume;}
            set
            {
                if (value.Equals(_settings.MusicVolume))
                    return;
                _settings.MusicVolume = value;
                OnPropertyChanged(nameof(MusicVolume));
            }
        }

        [Binding]
        public bool UseDynamicMoveJoystick
        {
            get { return _settings.IsDynamicMoveJoystick; }
            set
            {
                if (value.Equals(_settings.IsDynamicMoveJoystick))
                    return;
                _settings.IsDynamicMoveJoystick = value;
                OnPropertyChanged(nameof(UseDynamicMoveJoystick));
            }
        }

        [Binding]
        public bool IsLowFps
        {
            get => _settings.IsLowFps;
            set
            {
                if (value.Equals(_settings.IsLowFps))
                    return;
                _settings.IsLowFps = value;
                OnPropertyChanged(nameof(IsLowFps));
            }
        }

        /// <summary>
        /// The quality buttons map onto IsLowFps: low quality sets it true and high quality sets it
        /// false, and each goes through the setter's change check.
        /// </summary>
        [Binding]
        public void OnLowQualityClick()
        {
            IsLowFps = true;
        }
        [Binding]
        public void OnHighQualityClick()
        {
            IsLowFps = false;
        }

        /// <summary>
        /// Each flag compares the single Autofire value against one enum member, so at most one of
        /// the three is true at a time.
        /// </summary>
        [Binding]
        public bool IsAutofireDisable => _settings.Autofire == AutofireState.Disable;
        
        [Binding]
        public bool IsAutofireSustain => _settings.Autofire == AutofireState.Sustain;
        
        [Binding]
        public bool IsAutofireAll => _settings.Autofire == AutofireState.All;
        
        /// <summary>
        /// All three flags are notified because switching the mode turns one flag off and another
        /// on. Without this, bindings would keep showing the old selection.
        /// </summary>
        [Binding]
        public void SetAutofireDisable()
        {
            _settings.Autofire = AutofireState.Disable;
            OnPropertyChanged(nameof(IsAutofireDisable));
            OnPropertyChanged(nameof(IsAutofireSustain));
            OnPropertyChanged(nameof(IsAutofireAll));
        }
        
        [Binding]
        public void SetAutofireSustain()
        {
            _settings.Autofire = AutofireState.Sustain;
            OnPropertyChanged(nameof(IsAutofireDisable));
            OnPropertyChanged(nameof(IsAutofireSustain));
            OnPropertyChanged(nameof(IsAutofireAll));
        }
        
        [Binding]
        public void SetAutofireAll()
        {
            _settings.Autofire = AutofireState.All;
            OnPropertyChanged(nameof(IsAutofireDisable));
            OnPropertyChanged(nameof(IsAutofireSustain));
            OnPropertyChanged(nameof(IsAutofireAll));
        }

        /// <summary>
        /// The slider bounds come from the design config by key. They fall back to 0.5 and 2.5 both
        /// as the lookup default and when no config service was injected.
        /// </summary>
        [Binding]
        public float MinSensitivity => _configService?.GetDesignFloat("MinSensitivityCoeff", 0.5f) ?? 0.5f;
        
        [Binding]
        public float MaxSensitivity => _configService?.GetDesignFloat("MaxSensitivityCoeff", 2.5f) ?? 2.5f;


        [Binding]
        public void Show()
        {
            IsVisible = true;
        }

        [Binding]
        public void Hide()
        {
            IsVisible = false;
        }

        public PredefinedConstants.ScreenId ScreenId => PredefinedConstants.ScreenId.SettingsScreen;
        public bool ShowDino => true;
        public bool IsBattleAvailable => true;
        public Canvas Canvas { get; }

        [Inject] private ISignalBus _bus;

        private IDisposable _busSubscription;
        /// <summary>
        /// The back subscription lives only while the component is enabled. OnDisable disposes the
        /// handle that OnEnable stored, so the two must run as a pair.
        /// </summary>
        private void OnEnable()
        {
            _busSubscription = _bus.Subscribe<PopupsBackProcessEvent>(ProcessBack);
        }

        private void OnDisable()
        {
            _busSubscription.Dispose();
        }

        /// <summary>
        /// When the panel is hidden this does nothing and returns false. Otherwise it hides the
        /// panel and returns true.
        /// </summary>
        private bool ProcessBack(PopupsBackProcessEvent ev)
        {
            
            if (!IsVisible)
                return false;
            Hide();
            return true;
        }
    }
}
