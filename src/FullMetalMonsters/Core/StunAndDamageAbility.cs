/*
 * Cone ability that applies a configured status effect to players in front of the caster when the
 * button is pressed off cooldown. It does this through zero-amount damage entries added to the
 * game state. Its cooldown is counted in ticks and mirrored to an AoEStatusEffect snapshot. The
 * physics ability flag is raised when the ability fires and cleared on the next tick without a
 * trigger.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class StunAndDamageAbility : Ability<ApplyStatusEffectAbilityConfigData>
    {
        private ushort _cooldown;
        private DamageInfo _damageInfo;
        public override bool IsActive => true;

        protected override void Init()
        {
            // The status effect duration is converted to ticks once here, e.g. 2 s at 30 Hz gives
            // 60.
            _damageInfo = new DamageInfo
            {
                Type = DamageType.Ability,
                TeamId = _player.TeamId,
                SenderInstanceId = _player.InstanceId,
                SenderPlayerId = _player.PlayerId,
                Config = _config,
                StatusEffect = new StatusEffectInfo
                {
                    Duration = (byte)(_config.Duration*_config.LogicConfig.SimulationFreq),
                    Effect = _config.Effect
                }
            };
        }

        public override void InjectIds(byte playerId, byte instanceId, byte teamId, bool isEnemy)
        {
            base.InjectIds(playerId, instanceId, teamId, isEnemy);
            _damageInfo.SenderInstanceId = instanceId;
            _damageInfo.SenderPlayerId = playerId;
            _damageInfo.TeamId = teamId;
        }
        protected override void TriggerAbility(InputFrame input)
        {
            Vector3 aimPoint = _player.AimPoint;
            DamageAllPlayersInCone(aimPoint, _player.Physic.Body.transform.forward, _gameState.Players);
            _player.Physic.SetAbility(AbilityState.AbilitiesMask.AoEStatusEffect, true);
            PlayEffect();
            StartSoundPlay();
        }

        public override void ApplyState(AbilityState state, InputFrame input, bool initial)
        {
            AoEStatusEffect aoEState = state as AoEStatusEffect;

            // Replays the trigger only when the snapshot's cooldown is within 10 ticks of a full
            // cooldown, meaning the ability has just fired. With 300 full ticks, a snapshot
            // cooldown of 295 gives 5 and triggers; 200 does not.
            if (!initial && _cooldown == 0 && _config.Cooldown * _config.LogicConfig.SimulationFreq - aoEState.Cooldown < 10)
            {
                TriggerAbility(input);
            }

            _cooldown = aoEState.Cooldown;

            // Sender ids are refreshed from the player on every applied snapshot, so later hits
            // carry the current ids.
            _damageInfo.SenderPlayerId = _player.PlayerId;
            _damageInfo.SenderInstanceId = _player.InstanceId;
            _damageInfo.TeamId = _player.TeamId;
        }

        public override void SaveState(AbilityState state)
        { 
            (state as AoEStatusEffect).Cooldown = _cooldown;
        }

        /// <summary>
        /// Targets are measured from the caster's aim point along its body's forward direction. The
        /// caster itself is handled separately and never goes through the cone test.
        /// </summary>
        private void DamageAllPlayersInCone(Vector3 position, Vector3 norm, List<Player> players)
        {
            foreach (Player player in players)
            {
                if (player == _player)
                {
                    if (_config.TargetSelf)
                    {
                        _gameState.AddDamage(_player, _player.InstanceId, new DamageInstance(DamageType.Ability, _damageInfo, 0));
                    }

                    continue;
                }

                // Skips players that match neither enabled team filter; with both filters enabled,
                // every other player passes.
                if(!((_config.TargetEnemies && player.TeamId != _player.TeamId) || (_config.TargetAllies && player.TeamId == _player.TeamId)))
                {
                    continue;
                }

                Vector3 vectorToTarget = player.AimPoint - position;
                // Players whose aim point lies outside the configured angle from the forward
                // direction are skipped.
                if (Utils.AngleBetweenVectors(norm.normalized, vectorToTarget.normalized) > _config.Angle)
                {
                    continue;
                }
                // Comparing squared lengths avoids a square root: with Distance 5, targets up to
                // 25 squared units away are hit.
                if (vectorToTarget.sqrMagnitude <= _config.Distance*_config.Distance)
                {
                    _gameState.AddDamage(player, player.InstanceId, new DamageInstance(DamageType.Ability, _damageInfo, 0));
                }
            }
        }

        public override void Update(float delta, InputFrame input)
        {
            if (_cooldown > 0)
            {
                _cooldown--;
            }
            if (input.Buttons.HasFlag(ControlButton) && _cooldown == 0)
            {
                _cooldown = (ushort)(_config.Cooldown*_config.LogicConfig.SimulationFreq);
                TriggerAbility(input);
            }
            else
            {
                // On every tick without a trigger the flag is cleared, so it only stays raised
                // until the next tick.
                _player.Physic.SetAbility(AbilityState.AbilitiesMask.AoEStatusEffect, false);
            }
        }

        protected override void PlayEffect()
        {
            Transform dummy = _player.GetAbilityDummy(_config.AbilityType);
            _params.Direction = dummy.forward;
            _params.Position = dummy.position;
            // The effect is scaled the same on all three axes by the hit distance.
            _params.Size = new Vector3(_config.Distance, _config.Distance, _config.Distance);

            if (_fx != null)
            {
                _fx.Play(_params);
            }
        }
    }
}
