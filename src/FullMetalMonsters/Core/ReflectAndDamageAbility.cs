/*
 * On a press, applies a zero-damage Reflect status to its own player through the game-state damage
 * pipeline and plays an effect sized by Distance. While the player's HpData.ReflectDuration is
 * positive, incoming damage that isn't already reflected is scaled by ReceivePercentage, and a
 * ReflectPercentage share goes back to its sender. Init builds two DamageInfo templates, whose
 * sender ids are refreshed by InjectIds and by each ApplyState. Only the cooldown is synced.
 * ApplyState replays the trigger when a snapshot shows a cooldown this client hasn't started,
 * shortening the status so it ends on time.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.FX;
using static FullMetalMonsters.Core.InputData;
using Newtonsoft.Json;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class ReflectAndDamageAbility : Ability<ReflectAbilityConfigData>
    {
		private ushort _cooldown;
		private DamageInfo _applySelfInfo;
		private DamageInfo _reflectDamageInfo;

	    public override bool IsActive { get { return true; } }

	    protected override void Init()
	    {
		    // StatusEffect.Duration is left unset here; Update or ApplyState fills it in before
		    // each trigger.
		    _applySelfInfo = new DamageInfo
		    {
			    Type = DamageType.Ability,
			    TeamId = _player.TeamId,
			    SenderInstanceId = _player.InstanceId,
			    SenderPlayerId = _player.PlayerId,
			    Config = _config,
			    StatusEffect = new StatusEffectInfo
			    {
				    Effect = StatusEffect.Reflect,
			    }
		    };

			// IsReflected marks outgoing damage, so OnDamageReceived on another reflecting player
			// won't bounce it back again.
			_reflectDamageInfo = new DamageInfo
			{
				Type = DamageType.Ability,
				TeamId = _player.TeamId,
				SenderInstanceId = _player.InstanceId,
				SenderPlayerId = _player.PlayerId,
				IsReflected = true,
			};
		}

	    public override void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
	    {
		    base.InjectIds(playerId, instanceId, teamId, isEnemy);
		    
		    _applySelfInfo.SenderInstanceId = instanceId;
		    _applySelfInfo.SenderPlayerId = playerId;
		    _applySelfInfo.TeamId = teamId;
		    
		    _reflectDamageInfo.SenderInstanceId = instanceId;
		    _reflectDamageInfo.SenderPlayerId = playerId;
		    _reflectDamageInfo.TeamId = teamId;
	    }

	    protected override void TriggerAbility(InputFrame input)
	    {
		    // A damage amount of 0 makes this instance carry only the Reflect status.
		    _gameState.AddDamage(_player, _player.InstanceId, new DamageInstance(DamageType.Ability, _applySelfInfo, 0));
		    _player.Physic.SetAbility(AbilityState.AbilitiesMask.AoEStatusEffect, true);
		    PlayEffect();
		    StartSoundPlay();
	    }

	    public override void ApplyState(AbilityState state, InputFrame input, bool initial)
	    {
		    AoEStatusEffect tState = (state as AoEStatusEffect);

		    _applySelfInfo.SenderPlayerId = _player.PlayerId;
		    _applySelfInfo.SenderInstanceId = _player.InstanceId;
		    _applySelfInfo.TeamId = _player.TeamId;

		    // The replay runs only for non-initial snapshots where the local cooldown is 0 but the
		    // snapshot's isn't.
		    if (!initial && _cooldown == 0 && tState.Cooldown > 0)
		    {
			    var fullCooldown = (ushort)(_config.Cooldown*_config.LogicConfig.SimulationFreq);
			    // E.g. Cooldown 10 s, Duration 3 s, 30 Hz: full is 300, snapshot 280, so 20 ticks
			    // have passed, which is under 90, leaving a remaining duration of 70. At 90 or
			    // more, Duration keeps its last value.
			    var ticksToReplay = fullCooldown - tState.Cooldown;
			    if (ticksToReplay < (_config.Duration*_config.LogicConfig.SimulationFreq))
				{
				    _applySelfInfo.StatusEffect.Duration = (byte) (_config.Duration*_config.LogicConfig.SimulationFreq - ticksToReplay);
				}

			    TriggerAbility(input);
		    }

		    // Adopted after the replay check, which must compare against the local pre-snapshot
		    // cooldown.
		    _cooldown = tState.Cooldown;

			_reflectDamageInfo.SenderPlayerId = _player.PlayerId;
			_reflectDamageInfo.SenderInstanceId = _player.InstanceId;
			_reflectDamageInfo.TeamId = _player.TeamId;
	    }

	    public override void SaveState(AbilityState state)
	    {
		    (state as AoEStatusEffect).Cooldown = _cooldown;
	    }

	    public override void Update(float delta, InputFrame input)
	    {
		    if (_cooldown > 0)
		    {
			    --_cooldown;
		    }

		    if (input.Buttons.HasFlag(ControlButton) && _cooldown == 0)
		    {
			    _cooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
			    // The byte cast keeps only the low 8 bits, so durations over 255 ticks wrap.
			    _applySelfInfo.StatusEffect.Duration = (byte)(_config.Duration * _config.LogicConfig.SimulationFreq);
			    TriggerAbility(input);
		    }
			else
		    {
			    _player.Physic.SetAbility(AbilityState.AbilitiesMask.AoEStatusEffect, false);
		    }
	    }

	    public override void OnDamageReceived(DamageInstance instance)
	    {
		    // The check reads the player's health data, not this ability's state, so the status
		    // applied by TriggerAbility decides whether reflection is on.
		    if (_player.HpData.ReflectDuration > 0 && !instance.Info.IsReflected)
		    {
			    // With no sender found, nothing is reflected, but the incoming damage is still
			    // reduced.
			    var sender = _gameState.Players.Find(pl => pl.PlayerId == instance.Info.SenderPlayerId);
			    if (sender != null)
			    {
					_gameState.AddDamage(sender, sender.InstanceId, new DamageInstance(DamageType.Ability, _reflectDamageInfo, instance.Damage * _config.ReflectPercentage));
			    }

			    // E.g. 100 damage with ReflectPercentage 0.5 and ReceivePercentage 0.25 sends 50
			    // to the sender and leaves 25 for this player.
			    instance.Damage = instance.Damage * _config.ReceivePercentage;
		    }
	    }


		/// <summary>
		/// Replaces the base effect with one placed at the ability dummy's position and facing,
		/// sized as a cube of Distance.
		/// </summary>
		protected override void PlayEffect()
		{
			var tr = _player.GetAbilityDummy(_config.AbilityType);
			_params.Direction = tr.forward;
			_params.Position = tr.position;
			_params.Size = new Vector3( _config.Distance, _config.Distance, _config.Distance);
			if (_fx != null)
				_fx.Play(_params);
		}
	}
}
