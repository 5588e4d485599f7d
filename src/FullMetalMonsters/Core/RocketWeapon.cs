/*
 * Fires rocket projectiles and steers them every update. MakeShot spawns a projectile aimed at a
 * point clamped into the weapon's range and stores it with the player it should track, or null.
 * Before the base update, UpdateMyProjectiles drops expired entries and turns each projectile's
 * direction. It blends homing toward the target, a climb-and-descend height curve and a sinusoidal
 * wobble, all taken from the trajectory config curves. The turn is then limited to a maximum angle
 * per tick.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
	public class RocketWeapon : Weapon
	{
		private RocketWeaponConfigData _weaponConfigData;
		/// <summary>
		/// Pairs each projectile this weapon fired with the player it homes on; a null player means
		/// it keeps its fixed target point.
		/// </summary>
		private readonly List<KeyValuePair<Projectile, Player>> _targets = new List<KeyValuePair<Projectile, Player>>();

		public RocketTrajectoryConfig TrajectoryConfig
		{
			get { return _weaponConfigData.TrajectoryConfig; }
		}

		protected override void ApplyConfig(WeaponConfigData config)
		{
			base.ApplyConfig(config);
			_weaponConfigData = (RocketWeaponConfigData)config;
		}

		protected override bool MakeShot(float timeDelta)
		{
			Player target = CurrentTarget as Player;
			Vector3 weaponPosition = Model.ShootingDummy.position;
			Vector3 shootingDirection = Model.ShootingDummy.forward;
			Vector3 direction = ComputeShootingDirection(shootingDirection);

			Vector3 NormalizeInRange(Vector3 source, Vector3 target)
			{
				Vector3 delta = target - source;
				float dist = delta.magnitude;
				if (dist > MaxRange || dist < MinRange)
					return source + delta.normalized * Mathf.Clamp(dist, MinRange, MaxRange);
				return target;
			}

			// A locked target's aim point is pulled into the range from MinRange to MaxRange along
			// the same line. Example: MaxRange 50 with a target 80 away gives a point 50 away.
			// Without a lock, the point is MaxRange straight ahead of the tower.
			Vector3 fixedTarget = target != null && IsTargetLocked ? NormalizeInRange(weaponPosition, target.AimPoint) : (weaponPosition + Model.Tower.forward * MaxRange);
			// The distance argument is maximum lifetime times speed, and the target id is -1 when
			// there is no target.
			Projectile shot = _projectileManager.SpawnProjectile( weaponPosition, direction, _weaponConfigData.ProjectileSpeed, timeDelta, 
				_damageInfo.ProjectileLifetimeMax * _weaponConfigData.ProjectileSpeed, _damageInfo, (short)(target != null ? target.InstanceId : -1), fixedTarget );
			shot.ShotStartPosition = weaponPosition;
			// GetRandom returns a value from -1 up to but not including 1, so both components are
			// at least 0 and below 2. They give each rocket its own wobble phase and frequency.
			shot.RandomData = new Vector2(1f + _shootRandomizer.GetRandom(false), 1f + _shootRandomizer.GetRandom(false));
			// The rocket homes on a player only when the config enables tracking and the target is
			// locked.
			_targets.Add(new KeyValuePair<Projectile, Player>(shot, _weaponConfigData.TrackTarget && IsTargetLocked ? target : null));
			PlayShotEffect(Model.ShootingDummy);
			return true;
		}

		private void UpdateMyProjectiles(float delta)
		{
			for (int i = 0; i < _targets.Count; i++)
			{
				Projectile projectile = _targets[i].Key;
				Player target = _targets[i].Value;
				// Entries end when the projectile's lifetime is used up or the tracked player is
				// no longer targetable; i-- stops the next entry from being skipped.
				if (projectile.Lifetime <= 0 || target != null && !target.IsAvailableForTargeting)
				{
					_targets.RemoveAt(i);
					i--;
				}

				// An untracked rocket keeps the target point it already stored.
				Vector3 targetPoint = projectile.TargetPoint = target != null ? target.AimPoint : projectile.TargetPoint;
				Vector3 deltaPostion = targetPoint - projectile.Position;
				Vector3 deltaPostionFlat = deltaPostion;
				deltaPostionFlat.y = 0;

				// Aiming finish time
				float timeToTarget = deltaPostionFlat.magnitude / projectile.Speed;

				// Move from 0 to 1 during the simulating
				float trajectoryTime = Mathf.Clamp01( (projectile.Info.ProjectileLifetimeMax - projectile.Lifetime) / timeToTarget );

				// Example: lifetime max 5 with 4 left means 1 second has elapsed. A flat distance
				// of 20 at speed 10 takes 2 seconds, so the curves are read at 0.5.
				float homingFactor = TrajectoryConfig.HomingFactor.Evaluate( trajectoryTime );
				float randomTrajectory = TrajectoryConfig.RandomFactor.Evaluate( trajectoryTime );
				float height = TrajectoryConfig.Height.Evaluate( trajectoryTime );

				// How much Y we waant to compensate from the start point to target
				float heightToTargetRelative = TrajectoryConfig.Height.Evaluate(trajectoryTime) * deltaPostion.magnitude;
				// Vertical gap between the projectile and a desired altitude. That altitude moves
				// from the launch height toward the target height, raised by the Height curve
				// times the remaining distance.
				float upDistanceToTarget = Mathf.Lerp( projectile.ShotStartPosition.y, targetPoint.y, trajectoryTime ) + heightToTargetRelative - projectile.Position.y;

				// Random uniform divergion
				Vector3 optimalDirection = Vector3.Lerp( projectile.Direction, deltaPostion.normalized, homingFactor);
				Vector3 optimalHorizontalVelocity = optimalDirection * projectile.Speed;
				// Vertical speed that would close the gap in this one tick; normalizing keeps only
				// a direction.
				optimalHorizontalVelocity.y = upDistanceToTarget / delta;
				optimalHorizontalVelocity.Normalize();

				Vector3 direction = Vector3.Lerp(optimalDirection, optimalHorizontalVelocity, height);

				// random deviation sinus
				float sinusPhase = (trajectoryTime + projectile.RandomData.x) * 10 * projectile.RandomData.y;
				// Rotates the direction by a sine/cosine offset scaled by BehaviourDiversity and
				// the RandomFactor curve.
				direction = Quaternion.Euler( new Vector3( TrajectoryConfig.BehaviourDiversity.x * Mathf.Sin( sinusPhase ), TrajectoryConfig.BehaviourDiversity.y * Mathf.Cos( sinusPhase ), 0 ) * randomTrajectory ) * direction;

				// SMOOTH
				float turnAngle = Vector3.Angle( projectile.Direction, direction );
				// Caps the turn per tick. Example: MaxAngleSpeed 5 and a 20-degree turn give a
				// blend of 0.25. The 0.001 prevents division by zero when no turn is needed.
				float maxAngleTimeDelta = Mathf.Clamp01( TrajectoryConfig.MaxAngleSpeed / (turnAngle + 0.001f) );
				projectile.Direction = Vector3.Lerp(projectile.Direction, direction, maxAngleTimeDelta);
			}
		}

		public override void DoUpdate(float delta)
		{
			// Steering runs before the base update.
			UpdateMyProjectiles(delta);
			base.DoUpdate(delta);
		}
	}
}
