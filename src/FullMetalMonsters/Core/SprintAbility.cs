/*
 * Sprint that keeps the player's physics ability flag on while the button is pressed off cooldown
 * and for the sprint's duration afterwards. Cooldown and remaining time are counted in simulation
 * ticks and mirrored to a SprintState snapshot.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class SprintAbility : Ability<SprintAbilityConfigData>
    {
        private ushort _cooldown;
        private ushort _timeLeft;

        public override bool IsActive => true;
        protected override void TriggerAbility(InputFrame input)
        {
            _params.TimeToLive = _config.Duration;
            PlayEffect();
        }

        protected override void PlayEffect()
        {
            base.PlayEffect();
            StartSoundPlay();
        }
        public override void ApplyState(AbilityState state, InputFrame input, bool initial)
        {
            SprintState sprintState = state as SprintState;
            
            // A snapshot with a cooldown that this instance does not have means the sprint started
            // elsewhere, so its effect is replayed. Initial loads skip this.
            if (!initial && _cooldown == 0 && sprintState.Cooldown > 0)
            {
                TriggerAbility(input);
            }
            
            _cooldown = sprintState.Cooldown;
            _timeLeft = sprintState.TimeLeft;
        }

        public override void SaveState(AbilityState state)
        {
            (state as SprintState).Cooldown = _cooldown;
            (state as SprintState).TimeLeft = _timeLeft;
        }

        public override void Update(float delta, InputFrame input)
        {
            if (_cooldown > 0)
            {
                _cooldown--;
            }

            if (_timeLeft > 0)
            {
                _timeLeft--;
            }

            // The flag stays on while _timeLeft counts down, so a single press keeps the sprint
            // going for the full duration.
            if ((input.Buttons.HasFlag(ControlButton) && _cooldown == 0) || _timeLeft > 0)
            {
                _player.Physic.SetAbility(_config.AbilityType, true);
                if (input.Buttons.HasFlag(ControlButton) && _cooldown == 0)
                {
                    // Seconds become ticks: a 5 s cooldown at 30 Hz gives 150.
                    _cooldown = (ushort)(_config.Cooldown * _config.LogicConfig.SimulationFreq);
                    _timeLeft = (ushort)(_config.Duration * _config.LogicConfig.SimulationFreq);
                    TriggerAbility(input);
                }
            }
            else
            {
                _player.Physic.SetAbility(_config.AbilityType, false);
            }
        }
    }
}
