/*
 * Forwards events, triggers, switches and real-time parameters to AkSoundEngine, keeps music and
 * effect volumes in step with the match settings, and reference-counts sound banks by name. A
 * static flag shared by all instances suspends or wakes the engine. While that flag is off, the
 * event, trigger, switch and float methods return without calling the engine. Settings changes are
 * heard only after Init has run through injection, and OnDestroy unsubscribes.
 */
using System;
using System.Collections.Generic;
using AK;
using AK.Wwise;
using FullMetalMonsters.Core;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Sounds
{
    class SoundManager : MonoBehaviour, ISoundManager
    {
        static bool _isSoundEnabled = true;

        private MatchSettings _settings;
        private static float _globalVolume;
        private float _musicVolume;
        private float _soundVolume;
        private readonly List<SoundBank> _banks = new List<SoundBank>();

        /// <summary>
        /// The flag is static, so turning sound off from anywhere affects every caller. The setter
        /// also suspends or wakes the engine.
        /// </summary>
        public static bool IsSoundEnabled
        {
            get => _isSoundEnabled;
            set
            {
                _isSoundEnabled = value;
                if (!_isSoundEnabled)
                {
                    AkSoundEngine.Suspend();
                }
                else
                {
                    AkSoundEngine.WakeupFromSuspend();
                }
            }
        }
        
        [Inject]
        public void Init(MatchSettings settings)
        {
            _settings = settings;
            _settings.OnMatchSettingsChange += OnSettingsChanged;
            // Applies the current settings at once, because the event only fires on later changes.
            OnSettingsChanged();
        }

        private void OnSettingsChanged()
        {
            SetSoundVolume(_settings.SoundVolume);
            SetMusicVolume(_settings.MusicVolume);
        }

        private void OnDestroy()
        {
            _settings.OnMatchSettingsChange -= OnSettingsChanged;
        }

        public void SetMusicVolume(float volume)
        {
            // The input is clamped to 0..1 and scaled to the 0..100 parameter range: 0.35 gives
            // 35, and 1.4 clamps to 1 and gives 100.
            _musicVolume = Mathf.Clamp01(volume);
            var v = _musicVolume * 100.0f;
            AkSoundEngine.SetRTPCValue("music_volume_control", v);
        }

        public void SetSoundVolume(float volume)
        {
            _soundVolume = Mathf.Clamp01(volume);
            var v = _soundVolume * 100.0f;
            // The one effects value drives both the sfx and the ambient parameter.
            AkSoundEngine.SetRTPCValue("sfx_volume_control", v);
            AkSoundEngine.SetRTPCValue("ambient_volume_control", v);
        }

        public void SetGlobalVolume(float volume)
        {
            throw new NotSupportedException();
        }

        public void SetTrigger(string triggerId, GameObject arg)
        {
            if (!IsSoundEnabled) return;

            var result = AkSoundEngine.PostTrigger(triggerId, arg);
            if (AKRESULT.AK_Success != result)
            {
                Debug.LogError($"Error during {nameof(SetTrigger)}, result: {result}");
            }
        }

        public void SetEvent(string eventId, GameObject arg)
        {
            if (!IsSoundEnabled) return;
            // A null or destroyed arg falls back to this manager's own object, which is how
            // ReleaseGameplayScene posts Stop_All.
            AkSoundEngine.PostEvent(eventId, arg ? arg : gameObject);
        }

        public void SetSwitch(string switchGroupId, string switchStateId, GameObject arg)
        {
            if (!IsSoundEnabled) return;
            
            var result = AkSoundEngine.SetSwitch(switchGroupId, switchStateId, arg);
            if (AKRESULT.AK_Success != result)
            {
                Debug.LogError($"Error during {nameof(SetSwitch)}, result: {result}");
            }
        }

        /// <summary>
        /// Finds a bank by id with a linear search and creates it on first request, so every load
        /// and release for the same id shares one counter.
        /// </summary>
        private SoundBank GetBank(string id)
        {
            foreach (var bank in _banks)
            {
                if (bank.Id != id)
                {
                    continue;
                }

                return bank;
            }

            var newBank = new SoundBank(id);
            _banks.Add(newBank);
            return newBank;
        }

        public void LoadBank(string id)
        {
            GetBank(id).Load();
        }

        public void ReleaseBank(string id)
        {
            GetBank(id).CleanUp();
        }

        public void SetFloat(string id, float value, GameObject arg)
        {
            if (!IsSoundEnabled) return;
            var result = AkSoundEngine.SetRTPCValue(id, value, arg);
            if (AKRESULT.AK_Success != result)
            {
                Debug.LogError($"Error during {nameof(SetFloat)}, result: {result}");
            }
        }

        public void Unregister(GameObject go)
        {
            AkSoundEngine.UnregisterGameObj(go);
        }

        public void ReleaseGameplayScene()
        {
            SetEvent("Stop_All", null);
        }
    }
}
