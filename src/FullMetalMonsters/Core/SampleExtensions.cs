/*
 * Extension methods that fill network Sample objects. One copies the current input and aim state
 * into a Sample<InputData> and overrides the fire buttons when autofire is active. The other
 * stores a serializer round trip of a PlayerState.
 */
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Core
{
    public static class SampleExtensions
    {
        public static void Latch(this Sample<InputData> sample, IInputSource source, ITargetAimerSource aimSource, byte instanceId)
        {
            sample.Data.InstanceId = instanceId;
            sample.Data.MoveDirection = source.MoveDirection;
            sample.Data.ViewDirection = source.ViewDirection * UnityEngine.Vector3.forward;
            sample.Data.AimingPosition = aimSource.AimingPosition;
            sample.Data.AimedTargetId = aimSource.AimingTarget;
            sample.Data.IsTargetLocked = aimSource.IsTargetLocked;
            sample.Data.IsTargetAimed = aimSource.IsTargetAimed;
            // Raw buttons are copied first so the autofire checks below read the player's own
            // presses.
            sample.Data.Buttons = source.Buttons;

            // Without autofire, the buttons are sent exactly as pressed.
            if (aimSource.IsAutofired)
            {
                // LFMask follows the autofire override or a held SustainWeapon. RFMask below needs
                // both burst autofire and the override, or a held BurstWeapon.
                sample.Data.Buttons =
                    FlagsHelper.Set(sample.Data.Buttons, InputData.ButtonsEnum.LFMask,
                        aimSource.AutoFireOverride ||
                        sample.Data.Buttons.HasFlag(InputData.ButtonsEnum.SustainWeapon));
                
                sample.Data.Buttons =
                    FlagsHelper.Set(sample.Data.Buttons, InputData.ButtonsEnum.RFMask,
                        (aimSource.IsBurstAutofire && aimSource.AutoFireOverride) ||
                        sample.Data.Buttons.HasFlag(InputData.ButtonsEnum.BurstWeapon));
            }

            sample.Data.AbilitiesData = source.AbilitiesData;
        }

        public static void Latch(this Sample<PlayerState> sample, PlayerState state)
        {
            var serializer = new DefaultSerializer();
            // sample.Data receives the serializer's output for state rather than the state
            // reference itself, and a new DefaultSerializer is built on every call.
            sample.Data = serializer.Deserialize<PlayerState>(serializer.Serialize(state));
        }
    }
}
