/*
 * Switches the player's weapons between two groups, and no group is active while the swap runs.
 * Cooldown, remaining swap time and the chosen group are counted in ticks and mirrored to a
 * WeaponSwapState snapshot.
 */
using FullMetalMonsters.Configs;
using System;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class WeaponSwapAbility : Ability<WeaponSwapAbilityConfigData>
    {
        ActiveWeaponGroup _weaponGroup = ActiveWeaponGroup.First;
        private ushort _cooldown;
        private ushort _timeLeft;

        public override bool IsActive => true;

        protected override void TriggerAbility(InputFrame input)
        {
            SwapWeapon();
            StartSoundPlay();
        }

        public override void ApplyState(AbilityState state, InputFrame input, bool initial)
        {
            WeaponSwapState weaponState = state as WeaponSwapState;
            // The trigger here plays the sound for a swap that just started elsewhere. Its group
            // change is then replaced by the snapshot's group.
            if (!initial && _cooldown == 0 && _config.Cooldown * _config.LogicConfig.SimulationFreq - weaponState.Cooldown < 10)
            {
                TriggerAbility(input);
            }
            _cooldown = weaponState.Cooldown;
            _timeLeft = weaponState.TimeLeft;
            _weaponGroup = (ActiveWeaponGroup)weaponState.ActiveGroup;
        }

        public override void SaveState(AbilityState state)
        {
            (state as WeaponSwapState).Cooldown = _cooldown;
            (state as WeaponSwapState).TimeLeft = _timeLeft;
            (state as WeaponSwapState).ActiveGroup = (byte)_weaponGroup;
        }

        public override void Update(float delta, InputFrame input)
        {
            if(_cooldown > 0)
            {
                _cooldown--;
            }
            if (_timeLeft > 0)
            {
                _timeLeft--;
            }

            if (input.Buttons.HasFlag(ControlButton) && _cooldown == 0)
            {
                _cooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
                _timeLeft = (ushort)(_config.Duration * _config.LogicConfig.SimulationFreq);
                TriggerAbility(input);
            }

            // While the swap runs the weapons use no group, and ReadyWeaponGroup already names the
            // group that becomes active when _timeLeft reaches zero.
            _player.Weapons.WeaponGroup = _timeLeft > 0 ? ActiveWeaponGroup.None : _weaponGroup;
            _player.Weapons.ReadyWeaponGroup = _weaponGroup;
        }

        private void SwapWeapon()
        {
            switch (_weaponGroup)
            {
                case ActiveWeaponGroup.First:
                    _weaponGroup = ActiveWeaponGroup.Second;
                    break;
                case ActiveWeaponGroup.Second:
                    _weaponGroup = ActiveWeaponGroup.First;
                    break;
                default:
                    // Any group other than First or Second, such as one cast from a snapshot byte,
                    // makes the swap throw.
                    throw new Exception("Dino can have only 2 weapon groups");
            }
        }
    }
}
