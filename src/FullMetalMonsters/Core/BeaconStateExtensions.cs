/*
 * Field-by-field copy helpers that fill an existing beacon, player, weapon or input object from a
 * source instead of allocating a new one. The player and input copies also rebuild nested lists.
 * Each list is first sized to the source count. Each polymorphic entry is then recreated by type
 * when the target slot is null or holds another type, and only after that is it copied.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
    public static class BeaconStateExtensions
    {
        public static void CopyTo(this BeaconState me, BeaconState other)
        {
            other.CapturingTeamId = me.CapturingTeamId;
            // BeaconConfig is a class, so after this both states point at the same config object.
            other.Config = me.Config;
            other.Id = me.Id;
            other.TeamId = me.TeamId;
            other.TicksToCapture = me.TicksToCapture;
            other.TicksToScore = me.TicksToScore;
            other.SpawnPointsUsed = me.SpawnPointsUsed;
        }

        public static void CopyTo(this PlayerState me, PlayerState other)
        {
            other.Position = me.Position;
            other.RotationY = me.RotationY;
            other.Velocity = me.Velocity;
            other.TeamId = me.TeamId;
            other.WeaponStates.Resize(me.WeaponStates.Count, () => new WeaponState());
            // New ability slots start as null, and the loop below fills them with the right
            // concrete type.
            other.AbilityStates.Resize(me.AbilityStates.Count, () => null);

            for (var i = 0; i < me.WeaponStates.Count; i++)
                me.WeaponStates[i].CopyTo(other.WeaponStates[i]);
            for (var i = 0; i < me.AbilityStates.Count; i++)
            {
                // CopyFrom casts its argument to the target's own type. A slot holding another
                // ability type would therefore get null from that cast. Recreating the slot from
                // the source's type id keeps both types equal before copying.
                if (other.AbilityStates[i] == null || other.AbilityStates[i].GetTypeId() != me.AbilityStates[i].GetTypeId())
                    other.AbilityStates[i] = AbilityCreator.CreateStateById(me.AbilityStates[i].GetTypeId());
                other.AbilityStates[i].CopyFrom(me.AbilityStates[i]);
            }
        }

        public static void CopyTo(this WeaponState me, WeaponState other)
        {
            other.AmmoLeft = me.AmmoLeft;
            other.RechargeState = me.RechargeState;
            other.WeaponConfig = me.WeaponConfig;
        }

        public static void CopyTo(this InputData me, InputData other)
        {
            other.InstanceId = me.InstanceId;
            other.MoveDirection = me.MoveDirection;
            other.ViewDirection = me.ViewDirection;
            other.AimingPosition = me.AimingPosition;
            other.Buttons = me.Buttons;
            other.AimedTargetId = me.AimedTargetId;
            other.IsTargetLocked = me.IsTargetLocked;
            other.IsTargetAimed = me.IsTargetAimed;
            other.AbilitiesData.Resize(me.AbilitiesData.Count, () => null);
            for (var i = 0; i < me.AbilitiesData.Count; i++)
            {
                // Same pattern as the ability states, keyed on GetAbilityMask and created through
                // AbilityUtils.
                if (other.AbilitiesData[i] == null ||
                    other.AbilitiesData[i].GetAbilityMask() != me.AbilitiesData[i].GetAbilityMask())
                    other.AbilitiesData[i] = AbilityUtils.GetAbilityInputData(me.AbilitiesData[i].GetAbilityMask());
                other.AbilitiesData[i].CopyFrom(me.AbilitiesData[i]);
            }
        }
    }
}
