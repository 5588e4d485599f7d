/*
 * Dash with a stock of charges, all timers counted in simulation ticks. Charges refill one at a
 * time on a recharge timer. A press starts a dash when the usage cooldown is 0, a charge is left
 * and no dash is running. Each tick of the dash pushes the body along the move direction, tilted
 * by a correction angle. ApplyState and SaveState copy all four counters through DashState, so a
 * resynchronized client resumes from the same tick.
 */
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Core.InputData;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class DashAbility : Ability<DashAbilityConfigData>
    {
		private ushort _rechargeCooldown;
		private ushort _usageCooldown;
		private byte _charges;
		private ushort _timeLeft;

		public override bool IsActive { get { return true; } }

		protected override void TriggerAbility(InputFrame input)
		{
			--_charges;
			PlayEffect();
		}

		protected override void PlayEffect()
		{
			base.PlayEffect();
			StartSoundPlay();
		}

		/// <summary>
		/// This method is called: on game state synchronization, after full simulation, and after session reset
		/// </summary>
		public override void ApplyState(AbilityState state, InputFrame input, bool initial)
		{
			DashState dashState = (state as DashState);

			_rechargeCooldown = dashState.Cooldown;
			_usageCooldown = dashState.UsageCooldown;
			_timeLeft = dashState.TimeLeft;
			_charges = dashState.Charges;
		}

		/// <summary>
		/// This method is called before including snapshot to the game state of other clients
		/// </summary>
		public override void SaveState(AbilityState state)
		{
			(state as DashState).Cooldown = _rechargeCooldown;
			(state as DashState).UsageCooldown = _usageCooldown;
			(state as DashState).TimeLeft = _timeLeft;
			(state as DashState).Charges = _charges;
		}

		/// <summary>
		/// _MUST_ do all aproporiate action
		/// </summary>
		public override void Update(float delta, InputFrame input)
		{
			// The recharge timer only runs while a charge is missing.
			if (_rechargeCooldown > 0 && _charges < _config.MaxCharges)
				--_rechargeCooldown;

			// A timer of 0 with charges below the maximum adds a charge at once and restarts the
			// timer, e.g. RechargeCooldown 2 s at SimulationFreq 30 gives 60 ticks.
			if (_rechargeCooldown == 0 && _charges < _config.MaxCharges)
			{
				_charges += 1;
				_rechargeCooldown = (ushort)(_config.RechargeCooldown * _config.LogicConfig.SimulationFreq);
			}

			if ((input.Buttons).HasFlag(ControlButton) &&
				_usageCooldown == 0 && _charges > 0 && _timeLeft == 0)
				{
					_timeLeft = (ushort)(_config.Duration * _config.LogicConfig.SimulationFreq);
					_usageCooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
					TriggerAbility(input);
				}

			if (_timeLeft > 0)
			{
				if (input.Move.sqrMagnitude > 0.001f)
				{
					var targetDir = input.Move;
					// The axis comes from the original move vector, before its y is zeroed.
					// Rotating about this horizontal axis tilts the flattened direction by
					// DashDirDownCorrectionAngle.
					var perpendicularVector = Vector3.Cross(input.Move, Vector3.up);
					targetDir.y = 0;
					targetDir = Quaternion.AngleAxis(_config.DashDirDownCorrectionAngle, perpendicularVector) * targetDir;
					// Scaling by mass makes the velocity change Power*delta per tick, whatever the
					// body's mass.
					var impulse = targetDir.normalized * delta * _config.Power * _player.Physic.Body.mass;
					_player.Physic.Body.AddForce(impulse, ForceMode.Impulse);
				}

				--_timeLeft;
				// Root motion stays off while the dash lasts and is restored on its final tick.
				if (_timeLeft > 0)
				{
					_player.Physic.SetApplyRootMotion(false);
					_player.Physic.SetAbility(_config.AbilityType, true);
				}
				else
				{
					_player.Physic.SetApplyRootMotion();
					_player.Physic.SetAbility(_config.AbilityType, false);
				}
			}

			// The decrement comes after the trigger check: Cooldown 1 s at 30 Hz sets 30, drops to
			// 29 on the same tick, and the next dash is allowed 30 ticks later.
			if (_usageCooldown > 0)
				--_usageCooldown;
		}
    }
}
