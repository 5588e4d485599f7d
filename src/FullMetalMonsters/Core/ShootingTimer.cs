/*
 * Tracks one weapon's ammo, shot cooldown, bursts and reload, tick by tick. DoUpdate fires as many
 * shots as fit in the tick and adds each shot's offset within the tick to shotTimes, once per
 * pellet. It then reloads in one of two modes. In continuous mode, ammo refills whenever the
 * weapon is idle. In full mode, a reload starts only when the magazine is empty and runs until it
 * is full. Reload steps are counted in whole ticks, and each step adds BurstSize rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Core
{
	public class ShootingTimer
	{
		public readonly Configs.WeaponConfigData _configData;
		private byte  _currentAmmo;
		private float _nextShotTime;
		private byte  _ammosInCurrentBurst;
		private float _ammosCountOnStartReload;
		private int   _timeToAddAmmo;
		private bool  _inBurst;
		private float _shootProgressDelta;
		private float _reloadProgressDelta;
		private bool  _isInReloading;
		private readonly float _fps;

		public event Action<bool> StartReloading;
		public event Action<bool> StopReloading;
		public short              ReloadTime { get; set; }
		/// <summary>
		/// Progress gained since the last reload start or stop, clamped to 0..1.
		/// </summary>
		public float              ReloadProgressDelta { get { return Mathf.Clamp01(AmmoProgress - _ammosCountOnStartReload); } }
		public float              ShotDelay  { get { return 1f / _configData.FireRate; } }
		/// <summary>
		/// Fraction of ShotDelay still to wait, or 1 once a shot is ready.
		/// </summary>
		public float              Cooldown   { get { return _nextShotTime > 0 ? Mathf.Clamp01( _nextShotTime / ShotDelay ) : 1f; } }
		public bool               IsInReload { get { return _isInReloading; } }

		public float AmmoProgress = 1f;
		public byte  Ammo
		{
			get { return _currentAmmo; }
			set
			{
				_currentAmmo = value;
				// Setting Ammo also updates AmmoProgress.
				AmmoProgress = (float)_currentAmmo / _configData.AmmoCount;
			}
		}

		public ShootingTimer( Configs.WeaponConfigData configData, float fps )
		{
			_configData = configData;
			_fps = fps;
			Reset();
		}

		public void StartReload(bool dontShooting)
		{
			_ammosCountOnStartReload = AmmoProgress;
			StartReloading?.Invoke( dontShooting );
			_isInReloading = true;
			// An empty magazine cancels the current burst; otherwise the burst may continue.
			if (_currentAmmo == 0)
				_inBurst = false;
		}

		public void ApplyReload()
		{
			_currentAmmo = (byte)Mathf.Clamp(_currentAmmo + _configData.BurstSize, 0, _configData.AmmoCount);
			_timeToAddAmmo = ReloadTime;
		}

		public void StopReload(bool fullAmmo)
		{
			_ammosCountOnStartReload = AmmoProgress;
			_isInReloading = false;
			StopReloading?.Invoke( fullAmmo );
		}

		public void DoUpdate(float deltaTime, bool isShooting, List<float> shotTimes )
		{
			if (_configData.ContinuousReload)
				ContinuousReloadingUpdate(deltaTime, isShooting, shotTimes);
			else
				FullReloadingUpdate(deltaTime, isShooting, shotTimes);
		}

		public void Reset()
		{
			_ammosInCurrentBurst = _configData.BurstSize;
			StopReload(false);
			// Ticks per reload step. Example: ReloadTime 2, _fps 0.05, AmmoCount 10 and BurstSize
			// 2 give 2/0.05/5 = 8. The cast truncates any fraction.
			ReloadTime = (short)(_configData.ReloadTime / _fps / ((float)_configData.AmmoCount / _configData.BurstSize));
		}

		public void ResetShotTimer()
		{
			_nextShotTime = 0;
		}

		private void ContinuousReloadingUpdate(float deltaTime, bool isShooting, List<float> shotTimes )
		{
			if (isShooting)
				StopReload(_currentAmmo == _configData.AmmoCount);

			FiringUpdate(deltaTime, shotTimes, isShooting );

			if (isShooting || _inBurst)
			{
				if (_currentAmmo > 0 && _isInReloading)
					StopReload(false);
			}

			// Reloads when not full and idle, or whenever the magazine is empty.
			if (_currentAmmo < _configData.AmmoCount && !isShooting && !_inBurst || _currentAmmo == 0)
			{
				ReloadUpdate(isShooting);
			}

			_nextShotTime = _nextShotTime <= 0 ? 0 : _nextShotTime - deltaTime;
		}

		private void FullReloadingUpdate(float deltaTime, bool isShooting, List<float> shotTimes)
		{
			FiringUpdate(deltaTime, shotTimes, isShooting );

			if (_currentAmmo == 0 && !_isInReloading)
				StartReload(false);

			if (_isInReloading)
				ReloadUpdate(false);

			_nextShotTime = _nextShotTime <= 0 ? 0 : _nextShotTime - deltaTime;
		}

		private void ReloadUpdate(bool isShooting)
		{
			if( !_isInReloading )
				StartReload(!isShooting);

			if (_timeToAddAmmo <= 0)
			{
				ApplyReload();
				if (_currentAmmo == _configData.AmmoCount)
					StopReload(true);
			}

			_timeToAddAmmo--;
			// Ammo fraction plus the part of the current step that has elapsed. Using the 8-tick
			// example, each tick adds 0.05/2 = 0.025, so after 8 ticks the total is 0.2, which
			// matches 2 of 10 rounds.
			AmmoProgress = ((float)_currentAmmo / _configData.AmmoCount) + (((ReloadTime - _timeToAddAmmo) * _fps) / _configData.ReloadTime);
		}

		private void FiringUpdate(float deltaTime, List<float> shotTimes, bool isShooting )
		{
			// Example: FireRate 10 gives a ShotDelay of 0.1. With deltaTime 0.25 and a zero wait,
			// shots fire at 0, 0.1 and 0.2. The wait ends at 0.3, and the decrement afterward
			// leaves 0.05.
			while (_nextShotTime < deltaTime && _currentAmmo > 0)
			{
				// A shot fires only when the trigger is held outside a reload, or when a burst is
				// in progress, so bursts finish even after the trigger is released.
				if (!(isShooting && !_isInReloading || _inBurst))
					break;

				_inBurst = true;
				for( int i = 0; i < _configData.ShotPelletsCount; i++)
					shotTimes.Add(_nextShotTime);

				_ammosInCurrentBurst--;
				_currentAmmo--;

				AmmoProgress = (float)_currentAmmo / _configData.AmmoCount;
				if (_ammosInCurrentBurst == 0)
				{
					_nextShotTime += _configData.BurstDelay;
					_ammosInCurrentBurst = _configData.BurstSize;
					_inBurst = false;
				}

				_nextShotTime += ShotDelay;
				// Every shot restarts the reload step countdown.
				_timeToAddAmmo = ReloadTime;
			}

			// An empty magazine resets the burst count so the next burst starts full.
			if (_currentAmmo == 0)
				_ammosInCurrentBurst = _configData.BurstSize;
		}
	}
}
