/*
 * Holds the player's in-match options (autofire, jumping, camera sensitivity, strafe, joystick
 * mode, low-FPS mode, volumes and the fly button) as properties. Every setter compares the new
 * value with the stored one first. It stores the value and raises OnMatchSettingsChange only when
 * the value actually changes, so repeated identical writes notify nobody.
 */
using System;

namespace FullMetalMonsters.Core
{
    public class MatchSettings : IMatchSetting
    {
        /// <summary>
        /// Defaults are sensitivity 1 and IsLowFps true; the other options start at false, 0 or the
        /// enum default.
        /// </summary>
        private float _cameraSensitivity = 1f;
        private AutofireState _autofire;
        private bool _stableJump;

        /// <summary>
        /// Carries no arguments, so subscribers read the properties to see what changed. It is
        /// raised synchronously from a setter after the new value is stored.
        /// </summary>
        public event Action OnMatchSettingsChange;

        public AutofireState Autofire
        {
            get => _autofire;
            set
            {
                if (_autofire == value)
                    return;
                _autofire = value;
                OnMatchSettingsChange?.Invoke();
            } 
        }

        public bool StableJump
        {
            get => _stableJump;
            set
            {

                if (_stableJump == value)
                    return;
                _stableJump = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        public float CameraSensitivity
        {
            get => _cameraSensitivity;
            set
            {
                // Equals compares exactly, so 1f followed by 1.0001f fires the event. Unlike ==,
                // float.Equals treats NaN as equal to NaN, so writing NaN twice fires only once.
                if (_cameraSensitivity.Equals(value))
                    return;
                _cameraSensitivity = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        private bool _isStrafeEnabled;
        public bool IsStrafeEnabled
        {
            get => _isStrafeEnabled;
            set
            {
                if (_isStrafeEnabled == value)
                    return;
                
                _isStrafeEnabled = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        private bool _isDynamicMoveJoystick;
        public bool IsDynamicMoveJoystick
        {
            get => _isDynamicMoveJoystick;
            set
            {
                if (_isDynamicMoveJoystick == value)
                    return;
                
                _isDynamicMoveJoystick = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        /// <summary>
        /// Starts true, so low-FPS mode is on until set otherwise.
        /// </summary>
        private bool _isLowFps = true;

        public bool IsLowFps
        {
            get => _isLowFps;
            set
            {
                if (_isLowFps == value)
                    return;
                _isLowFps = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        private float _soundVolume;

        public float SoundVolume
        {
            get => _soundVolume;
            set
            {
                // Uses the same exact comparison as CameraSensitivity, so a change of any size
                // raises the event.
                if (_soundVolume.Equals(value))
                    return;
                _soundVolume = value;
                OnMatchSettingsChange?.Invoke();
            }
        }
   
        private bool _flyByOneButton;
        public bool FlyByOneButton
        {
            get => _flyByOneButton;
            set
            {
                // Equals on a bool behaves like ==.
                if (_flyByOneButton.Equals(value))
                    return;
                _flyByOneButton = value;
                OnMatchSettingsChange?.Invoke();
            }
        }

        private float _musicVolume;
        public float MusicVolume
        {
            get => _musicVolume;
            set
            {
                // Same exact float comparison as SoundVolume.
                if (_musicVolume.Equals(value))
                    return;
                _musicVolume = value;
                OnMatchSettingsChange?.Invoke();
            }
        }
    }
}
