/*
 * A jump from the ground on a tick cooldown. Update counts the cooldown down. A press with zero
 * cooldown while grounded applies an upward impulse, tilted when the player is moving, and clears
 * the grounded override. The method then watches for the fall, so it can restore grounded
 * detection and, on landing, stop the sound for the locally controlled player. Only the cooldown
 * is synced; _jumped and _afterjumped are local.
 */
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Core.InputData;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class JumpAbility : Ability<JumpAbilityConfigData>
    {
	    private ushort _cooldown;
	    private bool _jumped;
	    private bool _afterjumped;

	    public override bool IsActive { get { return true; } }

		protected override void TriggerAbility(InputFrame input)
		{
			_jumped = true;
			var toForce = Vector3.zero;
			// The right axis is the move direction turned 90° about up, giving a horizontal axis
			// for tilting the jump.
			var rightAxis = Quaternion.AngleAxis(90f, Vector3.up) * input.Move.normalized;
			var bottomForce = new Vector3( 0f, _config.Power, 0f );
			var sideAngle = Quaternion.identity;
			if (input.Move.magnitude > 0.1)
			{
				// Sign of a magnitude above 0.1 is always 1, so the lerp parameter is (1+1)*0.5 =
				// 1 and the tilt is 30°.
				sideAngle = Quaternion.AngleAxis (Mathf.Lerp(-30f, 30f, (Mathf.Sign(input.Move.magnitude) + 1f) * 0.5f), rightAxis);
			}
			// Multiplying by mass makes the velocity change equal Power, whatever the body's mass.
			toForce = sideAngle * bottomForce * _player.Physic.Body.mass;
			_player.Physic.SetAbility(_config.AbilityType, true);
			_player.Physic.SetGroundedOverride(false);
			_player.Physic.ApplyImpulse (toForce);
			StartSoundPlay();
		}

		/// <summary>
		/// This method is called: on game state synchronization, after full simulation, and after session reset
		/// </summary>
		public override void ApplyState(AbilityState state, InputFrame input, bool initial)
		{
			JumpState jState = (state as JumpState);

			_cooldown = jState.Cooldown;
		}

		/// <summary>
		/// This method is called before including snapshot to the game state of other clients
		/// </summary>
		public override void SaveState(AbilityState state)
		{
			(state as JumpState).Cooldown = _cooldown;
		}

		/// <summary>
		/// _MUST_ do all aproporiate action
		/// </summary>
		public override void Update(float delta, InputFrame input)
		{
			if (_cooldown > 0)
				--_cooldown;

			// Once vertical velocity turns negative, the override set at takeoff is reset with its
			// default argument, and landing is watched through _afterjumped.
			if (_jumped && _player.Physic.Body.velocity.y < 0)
			{
				_player.Physic.SetGroundedOverride();
				_jumped = false;
				_afterjumped = true;
			}

			if ((input.Buttons).HasFlag(ControlButton) && _cooldown == 0 && _player.Physic.IsGrounded)
			{
				_cooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
				TriggerAbility(input);
			}
			else
			{
				// Without a new jump the ability flag is cleared, so it stays set only on the
				// trigger tick.
				_player.Physic.SetAbility(_config.AbilityType, false);
			}
			
			if (_afterjumped && _player.Physic.IsGrounded)
			{
				_afterjumped = false;
				if (_player.PlayerId == _gameState.Match.GetPlayerControlledId())
				{
					StopSoundPlay();
				}
			}
		}
    }
}
