/*
 * Each simulation tick, this builds the local player's aiming state. It keeps or drops a target
 * lock, picks a target under the crosshair or closest to the view direction, cycles locked
 * targets, and latches the input plus itself into that tick's sampler. Angle thresholds and the
 * melee distance are read from design config once, at construction. Update is driven by
 * PlayerInputService with the local player tick. AutoFireOverride, IsOutOfRange and IsTargetLocked
 * are computed from current game state each time they are read.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;
using Zenject;
using Utils = FullMetalMonsters.Core.Utils;

namespace FullMetalMonsters.UI
{
    public class PlayerInput : ITargetAimerSource
    {
        private IMatch _match;

        [Inject] private ICameraController _camera;
        [Inject] private IInputSource _input;
        [Inject] private GameState _gameState;
        [Inject] private MatchSettings _matchSettings;

        /// <summary>
        /// A lock is lost when the view strays past _maxAngleToLoseTarget beyond melee distance, or
        /// past _maxAngleToLoseMelee within it. _maxAngleToLockTarget bounds automatic and
        /// next-target picks.
        /// </summary>
        private readonly float _maxAngleToLoseTarget;
        private readonly float _maxAngleToLockTarget;
        private readonly float _maxAngleToLoseMelee;
        /// <summary>
        /// Stored squared so it can be compared with sqrMagnitude. The default 30 gives 900.
        /// </summary>
        private readonly float _meleeDistanceSqr;
        /// <summary>
        /// 0 means no target. Otherwise it holds a player InstanceId.
        /// </summary>
        private byte _aimingTarget;

        private bool _targetLocked;

        public Vector3 AimingPosition { get; private set; }

        public byte AimingTarget => _aimingTarget;
        public bool IsAutofired => _matchSettings.Autofire != AutofireState.None;
        public bool IsBurstAutofire => _matchSettings.Autofire == AutofireState.All;

        /// <summary>
        /// True only if the target is within weapon range and a ray from my aim point toward it
        /// hits that target first. The target must also be either locked or hit by the camera ray
        /// along the view direction.
        /// </summary>
        public bool AutoFireOverride
        {
            get
            {
                if (_aimingTarget == 0) return false;

                PlayerState state = _match.GetPlayerControlled();

                Player me = _gameState.Players.Find(pl => pl.InstanceId == state.InstanceId);
                Player enemy = _gameState.Players.Find(pl => pl.InstanceId == _aimingTarget);

                if (me == null || enemy == null)
                    return false;
                float distance = (enemy.AimPoint - me.AimPoint).magnitude;
                if (distance > me.Weapons.MaxRange)
                    return false;

                byte newTarget;
                bool friendly;
                Utils.TryToAimAt(Quaternion.LookRotation(enemy.AimPoint - me.AimPoint), me.AimPoint, me.Weapons.MaxRange,
                    out newTarget, out friendly, Utils.FireMask, _gameState);

                bool target = newTarget == _aimingTarget;

                Utils.TryToAimAt(_input.ViewDirection, _camera.Position, me.Weapons.MaxRange, out newTarget,
                    out friendly, Utils.AimMask, _gameState);

                bool aim = newTarget == _aimingTarget;

                return target && (IsTargetLocked || aim);
            }
        }

        public bool IsOutOfRange
        {
            get
            {
                // A missing target or missing player reports in range, never out of range.
                if (_aimingTarget == 0) return false;

                PlayerState state = _match.GetPlayerControlled();

                Player me = _gameState.Players.Find(pl => pl.InstanceId == state.InstanceId);
                Player enemy = _gameState.Players.Find(pl => pl.InstanceId == _aimingTarget);

                if (me == null || enemy == null)
                    return false;

                return (enemy.AimPoint - me.AimPoint).magnitude > me.Weapons.MaxRange;
            }
        }

        public bool IsTargetLocked
        {
            get
            {
                if (!_targetLocked) return false;
                // The getter clears a lock whose target has left the player list, so callers never
                // see a lock on a vanished target.
                if (_aimingTarget == 0 || _gameState.Players.Find(pl => pl.InstanceId == _aimingTarget) == null)
                    _targetLocked = false;
                return _targetLocked;
            }
            set
            {
                if (_aimingTarget == 0 || _gameState.Players.Find(pl => pl.InstanceId == _aimingTarget) == null)
                    _targetLocked = false;
                _targetLocked = value;
            }
        }

        public bool IsTargetAimed { get; private set; }

        [Inject]
        public PlayerInput(IMatch match, ICameraController camera, IInputSource input, ConfigService config)
        {
            _match = match;
            _camera = camera;
            _input = input;
            
            // Design values with defaults of 15, 5 and 90 for the angles and 30 for the melee
            // distance.
            _maxAngleToLoseTarget = config.GetDesignFloat("MaxAngleToLoseTarget", 15f);
            _maxAngleToLockTarget = config.GetDesignFloat("MaxAngleToLockTarget", 5f);
            _maxAngleToLoseMelee = config.GetDesignFloat("MaxAngleToLoseTargetMelee", 90f);
            float distance = config.GetDesignFloat("MeleeDistance", 30f);
            _meleeDistanceSqr = distance * distance;

            var playerState = _match.GetPlayerControlled();
            if (playerState != null)
            {
                // Seeds the input rotation from the controlled player's current rotation, so the
                // view starts facing where the player faces.
                _input.SetRotation(playerState.Rotation);
            }
        }

        public void Update(uint simTick)
        {
            PlayerState state = _match.GetPlayerControlled();

            Player me = _gameState.Players.Find(pl => pl.InstanceId == state.InstanceId);
            
            Vector3 newPosition;
            bool friendly;
            
            // Without a spawned player, aiming is reset and the method returns early, so this tick
            // gets no sample and its buttons are not cleared.
            if (me == null)
            {
                IsTargetLocked = false;
                _aimingTarget = 0;
                return;
            }

            Player targetPlayer =
                _aimingTarget == 0 ? null : _gameState.Players.Find(pl => pl.InstanceId == _aimingTarget);

            // Stealthed targets count as absent, which drops the lock on the next line.
            if (targetPlayer != null && targetPlayer.HpData.StealthDuration > 0) targetPlayer = null;

            if (targetPlayer == null) IsTargetLocked = false;

            // Buttons are cleared at the end of Update, so a flag seen here is acted on in the
            // tick it appears.
            if (_input.Buttons.HasFlag(InputData.ButtonsEnum.LockTarget) && targetPlayer != null)
            {
                IsTargetLocked = !IsTargetLocked;
            }

            if (IsTargetLocked && _input.Buttons.HasFlag(InputData.ButtonsEnum.NextTarget))
            {
                _aimingTarget = FindNextTarget(me);
            }

            if (IsTargetLocked)
            {
                AimingPosition = Vector3.zero;
                Vector3 point = targetPlayer.AimPoint - me.AimPoint;
                float angle = Mathf.Abs(Utils.AngleBetweenVectors(point,
                    _input.ViewDirection * Vector3.forward));
                
                // Example: at 20 units (400 < 900), a 40 degree angle keeps the lock. At 50 units
                // the same angle loses it. At exactly the melee distance neither branch applies,
                // so the lock is kept.
                if (angle > _maxAngleToLoseTarget && point.sqrMagnitude > _meleeDistanceSqr ||
                    angle > _maxAngleToLoseMelee && point.sqrMagnitude < _meleeDistanceSqr)
                {
                    IsTargetLocked = false;
                }
            }

            bool isTargetAimed = IsTargetLocked;

            // Unlocked aiming casts a ray from the camera along the view. A hit on a known player
            // becomes the aimed target. Otherwise the best target near the crosshair is stored but
            // not marked aimed.
            if (!IsTargetLocked)
            {
                byte newTarget = 0;
                newPosition = Utils.TryToAimAt(_input.ViewDirection, _camera.Position, me.Weapons.MaxRange,
                    out newTarget, out friendly, Utils.AimMask, _gameState);
                var candidatePlayer = _gameState.Players.Find(pl => pl.InstanceId == newTarget);
                if (newTarget > 0 && candidatePlayer != null)
                {
                    isTargetAimed = true;
                    _aimingTarget = newTarget;
                }
                else
                {
                    isTargetAimed = false;
                    _aimingTarget = FindBestTarget(me);
                }

                // Stored relative to the player's aim point. While locked it is zero instead.
                AimingPosition = newPosition - me.AimPoint;
            }

            IsTargetAimed = isTargetAimed;

            // The sampler matching this player id may be absent, and CreateSample may return null.
            // In either case nothing is latched for this tick.
            lock (_gameState.SamplersLock)
            {
                _gameState.Samplers.Find(sm => sm.Id == state.PlayerId)?
                    .CreateSample(simTick)?.Latch(_input, this, me.InstanceId);
            }

            _input.ClearButtons();
        }

        /// <summary>
        /// Skips self and teammates and picks the smallest absolute angle below the lock threshold.
        /// With the default 5, enemies at 3 and 4 give the one at 3, and an enemy at 6 is ignored.
        /// Returns 0 when none qualify.
        /// </summary>
        private byte FindBestTarget(Player me)
        {
            Player candidate = null;
            var angle = float.MaxValue;
            foreach (Player player in _gameState.Players)
            {
                if (player == me || player.TeamId == me.TeamId)
                    continue;
                float angleCandidate = Mathf.Abs(Utils.AngleBetweenVectors(player.AimPoint - me.AimPoint,
                    _input.ViewDirection * Vector3.forward));
                if (angleCandidate < _maxAngleToLockTarget && angleCandidate < angle)
                {
                    candidate = player;
                    angle = angleCandidate;
                }
            }

            if (candidate != null)
                return candidate.InstanceId;

            return 0;
        }

        /// <summary>
        /// Candidates are non-stealthed enemies within the lock angle. None gives 0, one gives
        /// itself, and two give whichever is not current, or the first if neither is.
        /// </summary>
        private byte FindNextTarget(Player me)
        {
            var players = _gameState.Players.FindAll(en =>
            {
                var tempAngle = Utils.AngleBetweenVectors(en.AimPoint - me.AimPoint,
                    _input.ViewDirection * Vector3.forward);
                return en.TeamId != me.TeamId && tempAngle < _maxAngleToLockTarget &&
                       en.HpData.StealthDuration == 0;
            });
            if (players.Count == 0)
            {
                return 0;
            }

            if (players.Count == 1)
            {
                return players[0].InstanceId;
            }

            if (players.Count == 2)
            {
                return players.Find(el => el.InstanceId != _aimingTarget).InstanceId;
            }

            // With three or more candidates, they are sorted by horizontal angle, largest first,
            // and the method steps to the one after the current target, wrapping around. Example:
            // angles 4, 1 and -2 with the current target at 1 give -2, and from -2 it wraps to 4.
            // A current target not in the list gives index -1 + 1 = 0, the first.
            players.Sort((a, b) =>
            {
                Vector3 aCompared = a.AimPoint - me.AimPoint;
                aCompared.y = 0;
                Vector3 bCompared = b.AimPoint - me.AimPoint;
                bCompared.y = 0;
                Vector3 baseDir = _input.ViewDirection * Vector3.forward;
                baseDir.y = 0;
                float aAngle = Utils.AngleBetweenVectors(aCompared, baseDir);
                float bAngle = Utils.AngleBetweenVectors(bCompared, baseDir);
                
                    return bAngle.CompareTo(aAngle);
            });

            var currentTargetPos = players.FindIndex(el => el.InstanceId == _aimingTarget);
            var nextTarget = currentTargetPos + 1;
            if (nextTarget >= players.Count)
                nextTarget = 0;

            return players[nextTarget].InstanceId;
        }

        #region Zenject.Factory

        public class Factory : PlaceholderFactory<PlayerInput>
        {
        }

        #endregion
    }
}
