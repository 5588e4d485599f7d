/*
 * Heal over time. A press with zero cooldown starts both the cooldown and the duration, counted in
 * ticks. While the duration runs, the ability adds negative damage to its own player TicksPerSec
 * times a second. ApplyState replays the effect and sound when a snapshot shows a cooldown the
 * local state hasn't started, then adopts both timers; the healing itself follows the synced
 * _timeLeft.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using static FullMetalMonsters.Core.InputData;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class RegenAbility : Ability<RegenAbilityConfigData>
    {
	    private ushort _cooldown;
		private ushort _timeLeft;

	    private DamageInfo _damageInfo;
	    public override bool IsActive { get { return true; } }

	    /// <summary>
		/// This method is called: on game state synchronization, after full simulation, and after session reset
		/// </summary>
		public override void ApplyState(AbilityState state, InputFrame input, bool initial)
		{
			RegenState regenState = (state as RegenState);

			if (!initial && _cooldown == 0 && regenState.Cooldown > 0)
			{
				TriggerAbility(input);
			}

			_cooldown = regenState.Cooldown;

			_timeLeft = regenState.TimeLeft;
		}

	    protected override void TriggerAbility(InputFrame input)
	    {
		    _params.TimeToLive = _config.Duration;
			PlayEffect();
		    StartSoundPlay();
	    }

	    protected override void Init()
	    {
		    // Only the sender instance is known at Init; InjectIds later sets the player and team
		    // ids.
		    _damageInfo = new DamageInfo { SenderInstanceId = _player.InstanceId };
	    }

	    public override void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
	    {
		    base.InjectIds(playerId, instanceId, teamId, isEnemy);
		    
		    _damageInfo.SenderInstanceId = instanceId;
		    _damageInfo.SenderPlayerId = playerId;
		    _damageInfo.TeamId = teamId;
	    }

	    /// <summary>
		/// This method is called before including snapshot to the game state of other clients
		/// </summary>
		public override void SaveState(AbilityState state)
		{
			(state as RegenState).Cooldown = _cooldown;
			(state as RegenState).TimeLeft = _timeLeft;
		}

		/// <summary>
		/// _MUST_ do all aproporiate action
		/// </summary>
		public override void Update(float delta, InputFrame input)
		{
			if (_cooldown > 0)
				--_cooldown;

			if (_timeLeft > 0)
			{
				// E.g. SimulationFreq 30 and TicksPerSec 2 heal every 15 ticks. A 90-tick duration
				// heals at 90, 75, 60, 45, 30 and 15: six heals of HealthPerSec/2, which is three
				// seconds' worth.
				if (_timeLeft%(_config.LogicConfig.SimulationFreq/_config.TicksPerSec) == 0)
				{
					// A negative damage amount acts as healing.
					_gameState.AddDamage(_player, _player.InstanceId, new DamageInstance(DamageType.Ability, _damageInfo, -1 * (_config.HealthPerSec / _config.TicksPerSec)));
				}

				--_timeLeft;

				if (_timeLeft == 0)
				{
					// The stop sound plays only for the locally controlled player.
					if (_player.PlayerId == _gameState.Match.GetPlayerControlledId())
					{
						StopSoundPlay();
					}
				}
			}

			// The trigger comes after the heal block, so a new activation's first heal lands on
			// the next Update.
			if ((input.Buttons).HasFlag(ControlButton) && _cooldown == 0)
			{
				_cooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
				_timeLeft = (ushort)(_config.Duration * _config.LogicConfig.SimulationFreq);
				TriggerAbility(input);
			}
		}
    }
}
