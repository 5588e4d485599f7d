/*
 * Builds the input data object for an ability kind and copies the given input and control button
 * onto it.
 */
using System;

namespace FullMetalMonsters.Core
{
    public static class AbilityUtils
    {
        /// <summary>
        /// Only the Flight mask produces a result. Every other named value, including None, throws
        /// NotImplementedException, as does any value that matches no case and so goes to default.
        /// For example, GetAbilityInputData(Flight) returns a FlightAbilityInputData with Input set
        /// to null and ControlButton set to None.
        /// </summary>
        public static AbilityInputData GetAbilityInputData(AbilityState.AbilitiesMask abilitiesMask,
            AbilityInput input = null,
            InputData.ButtonsEnum ControlButton = InputData.ButtonsEnum.None)
        {
            AbilityInputData result;
            // Cases match exact enum values, so a value equal to no listed member reaches default.
            switch(abilitiesMask)
            {
                case AbilityState.AbilitiesMask.Jump:
                {
                    throw new NotImplementedException();
                }
                case AbilityState.AbilitiesMask.Dash:
                {
                    throw new NotImplementedException();
                }

                case AbilityState.AbilitiesMask.Regen:
                {
                    throw new NotImplementedException();
                }

                case AbilityState.AbilitiesMask.Sprint:
                {
                    throw new NotImplementedException();
                }

                case AbilityState.AbilitiesMask.Flight:
                {
                    result = new FlightAbilityInputData();
                    break;
                }

                case AbilityState.AbilitiesMask.Swap:
                {
                    throw new NotImplementedException();
                }

                case AbilityState.AbilitiesMask.Shield:
                {
                    throw new NotImplementedException();
                }
                case AbilityState.AbilitiesMask.AoEStatusEffect:
                {
                    throw new NotImplementedException();
                }
                case AbilityState.AbilitiesMask.None:
                {
                    throw new NotImplementedException();
                }

                case AbilityState.AbilitiesMask.Armor:
                {
                    throw new NotImplementedException();
                }

                default:
                {
                    throw new NotImplementedException();
                }
            }

            // This point is reached only from the Flight case, because every other branch throws;
            // that is why result is definitely assigned here.
            result.Input = input;
            result.ControlButton = ControlButton;

            return result;
        }
    }
}
