/*
 * Maps an ability type to a fresh ability object and a fresh synchronised state object through two
 * parallel switches. Every type needs a case in both switches, because a type missing from either
 * one throws ArgumentOutOfRangeException instead of returning null. Only the ability side looks at
 * the config, so both area status effect abilities share one state class.
 */
using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Builds abilities and their synchronised states from the ability type in the config.
    /// </summary>
    public static class AbilityCreator
    {
        /// <summary>
        /// Two abilities share the area status effect type; the config's class picks the reflecting
        /// one.
        /// </summary>
        public static IAbility CreateAbilityById(AbilityState.AbilitiesMask type, AbilityConfigData config)
        {
            // Each call builds a new instance; nothing is cached or shared between monsters.
            switch (type)
            {
                case AbilityState.AbilitiesMask.Jump:
                    return new JumpAbility();
                case AbilityState.AbilitiesMask.Sprint:
                    return new SprintAbility();
                case AbilityState.AbilitiesMask.Armor:
                    return new ArmorAbility();
                case AbilityState.AbilitiesMask.Regen:
                    return new RegenAbility();
                case AbilityState.AbilitiesMask.Dash:
                    return new DashAbility();
                case AbilityState.AbilitiesMask.Flight:
                    return new FlightAbility();
                case AbilityState.AbilitiesMask.Swap:
                    return new WeaponSwapAbility();
                case AbilityState.AbilitiesMask.Shield:
                    return new ShieldAbility();
                case AbilityState.AbilitiesMask.AoEStatusEffect:
                    // Checked with is, so a subclass of ReflectAbilityConfigData also gets the
                    // reflecting ability. Any other config, null included, gets the stunning one.
                    if (config is ReflectAbilityConfigData)
                        return new ReflectAndDamageAbility();
                    return new StunAndDamageAbility();
                // A value with no case throws, so callers never receive a null ability.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Takes no config, so the area status effect type yields the same AoEStatusEffect state
        /// for both its ability variants.
        /// </summary>
        public static AbilityState CreateStateById(AbilityState.AbilitiesMask type)
        {
            switch (type)
            {
                case AbilityState.AbilitiesMask.Jump:
                    return new JumpState();
                case AbilityState.AbilitiesMask.Sprint:
                    return new SprintState();
                case AbilityState.AbilitiesMask.Armor:
                    return new ArmorState();
                case AbilityState.AbilitiesMask.Regen:
                    return new RegenState();
                case AbilityState.AbilitiesMask.Dash:
                    return new DashState();
                case AbilityState.AbilitiesMask.Flight:
                    return new FlightState();
                case AbilityState.AbilitiesMask.Swap:
                    return new WeaponSwapState();
                case AbilityState.AbilitiesMask.Shield:
                    return new ShieldState();
                case AbilityState.AbilitiesMask.AoEStatusEffect:
                    return new AoEStatusEffect();
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
