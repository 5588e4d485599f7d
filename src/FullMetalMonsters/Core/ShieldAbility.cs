/*
 * Passive shield whose health lives in the game state's server-synced health list, found by the
 * shield's instance id rather than kept locally. ApplyState and SaveState copy the destroyed flag,
 * heal countdown and instance id to and from a ShieldState snapshot. Init spawns the visual shield
 * under the player's body. Update then runs once per simulation tick, healing through negative
 * damage and showing or hiding the visual. ApplyState only updates the spawned shield once Init
 * has set _initiated.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class ShieldAbility : Ability<ShieldAbilityConfigData>
    {
        private bool _initiated;
        private Shield _shield;
        private float ShieldHp;
        private byte TicksToHeal;
        private bool Destroyed;
        private byte InstanceId;

        private DamageInfo _damageInfo;

        public HPRecord HpData;
        public override bool IsActive => false;

        public override void ApplyState(AbilityState state, InputFrame input, bool initial)
        {
            ShieldState shieldState = state as ShieldState;
            Destroyed = shieldState.Destroyed;
            TicksToHeal = shieldState.HealCooldown;
            InstanceId = shieldState.InstanceId;

            // Before Init there is no spawned shield, so only the fields and the health record are
            // refreshed.
            if (_initiated)
            {
                _shield.TeamId = _player.TeamId;
                _shield.InstanceId = InstanceId;
                _shield.DamageReceiveMask = _config.BlockLayers;
            }

            HpData = _gameState.ServerSyncHealth.Find(rec => rec.InstanceId == InstanceId);
        }

        public override void SaveState(AbilityState state)
        {
            (state as ShieldState).Destroyed = Destroyed;
            (state as ShieldState).HealCooldown = TicksToHeal;
            (state as ShieldState).InstanceId = InstanceId;
        }

        protected override void Init()
        {
            _initiated = true;

            _shield = Object.Instantiate(Resources.Load<Shield>(_config.IngamePrefab));
            _shield.transform.SetParent(_player.Physic.Body.transform, false);
            _shield.transform.localPosition = Vector3.zero;
            _shield.TeamId = _player.TeamId;
            _shield.InstanceId = InstanceId;
            _shield.DamageReceiveMask = _config.BlockLayers;

            _damageInfo = new DamageInfo
            {
                SenderInstanceId = _player.InstanceId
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
        }

        public override void Update(float delta, InputFrame input)
        {
            HpData = _gameState.ServerSyncHealth.Find(rec => rec.InstanceId == InstanceId);

            // With no health record found, nothing changes this tick, including the shield's
            // visibility.
            if (HpData == null)
            {
                return;
            }

            ShieldHp = HpData.HP;

            if (HpData.HP < _config.ShieldMaxHp)
            {
                if (TicksToHeal == 0)
                {
                    // Heals one step without going past max: with HealthPerSec 20 and TicksPerSec
                    // 4 the step is 5, but at 98 of 100 HP it is 2.
                    float healAmount = Mathf.Min(_config.HealthPerSec / _config.TicksPerSec, _config.ShieldMaxHp - ShieldHp);

                    // Healing goes through the damage pipeline as a negative amount, so it is
                    // applied to the synced record rather than to ShieldHp.
                    _gameState.AddDamage(
                        _player,
                        InstanceId,
                        new DamageInstance(DamageType.Ability, _damageInfo, -1f * healAmount));
                    // Resets the countdown to the number of ticks between heals, e.g. 60 Hz / 4
                    // gives 15 ticks; the result has to fit in a byte.
                    TicksToHeal = (byte)(_config.LogicConfig.SimulationFreq / _config.TicksPerSec);
                }
                else
                {
                    TicksToHeal--;
                }
            }

            // The shield only comes back above PercentageToEnable percent of max (above 30 of 100
            // at 30%) and is destroyed at zero HP. Between the two it keeps its previous state.
            if (HpData.HP > _config.ShieldMaxHp * _config.PercentageToEnable / 100f)
            {
                Destroyed = false;
            }
            else if(HpData.HP <= Mathf.Epsilon)
            {
                Destroyed = true;
            }

            _shield.gameObject.SetActive(!Destroyed);
        }
    }
}
