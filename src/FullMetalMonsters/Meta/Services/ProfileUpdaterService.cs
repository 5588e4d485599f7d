/*
 * Unity component that asks the profile provider for a fresh profile at most once per configured
 * period, and only while the game state machine is in Menu. Update polls every frame, and resuming
 * from pause checks too. Both go through TryUpdate, which compares elapsed UTC time with the
 * period. UpdateProfile resets the timestamp before it requests the profile.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.Services
{
    public class ProfileUpdaterService : MonoBehaviour
    {
        [Inject] private ConfigService _configService;
        [Inject] private IProfileProvider _profileProvider;
        [Inject] private GameStateMachineService _gameStateMachine;

        /// <summary>
        /// Negative means the period has not been read yet; the design value (default 300 seconds)
        /// is fetched on first use and then kept.
        /// </summary>
        private float _hangarUpdatePeriodCached = -1;
        private DateTime _lastUpdateTime;

        private void Awake()
        {
            _lastUpdateTime = DateTime.UtcNow;
        }

        private float GetUpdatePeriod()
        {
            if (_hangarUpdatePeriodCached < 0)
                _hangarUpdatePeriodCached = _configService.GetDesignFloat("TechHangarUpdatePeriod", 300);
            return _hangarUpdatePeriodCached;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // Only the resume transition checks, so returning after a long pause can refresh at
            // once instead of waiting for the next frame.
            if (!pauseStatus)
            {
                TryUpdate();
            }
        }

        private void Update()
        {
            TryUpdate();
        }

        private void TryUpdate()
        {
            // Measured from Awake or the last refresh. Example: with a 300 s period, a call 120 s
            // later returns here, while a call at 301 s goes on to the state check.
            if ((DateTime.UtcNow - _lastUpdateTime).TotalSeconds < GetUpdatePeriod())
                return;

            if (_gameStateMachine.CurrentState != GameStateMachineService.GameStates.Menu)
                return;

            UpdateProfile();
        }

        private void UpdateProfile()
        {
            NamedLogger.Log("PeriodicallyProfileUpdater",
                $"Update profile, time from last update: {(DateTime.UtcNow - _lastUpdateTime).TotalSeconds}sec");
            _lastUpdateTime = DateTime.UtcNow;
            _profileProvider.GetProfile(false, true).Done();
        }
    }
}
