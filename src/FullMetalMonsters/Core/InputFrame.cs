/*
 * Holds per-frame input and helpers for the ability input list an InputFrame carries. The
 * extension methods look up an ability's input by mask, remove the first entry bound to a button,
 * and update or append the entry for a mask and button pair. While only UpdateAbilityData changes
 * the list, each pair appears at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class InputFrame
    {
        public Vector3 Move;
        public Vector3 ViewDirection;
        public InputData.ButtonsEnum Buttons;
        public bool IsStrafe;
        public List<AbilityInputData> AbilitiesInput = new ();

    }

    public class AbilityInput
    {
        
    }

    public class FlightAbilityInput : AbilityInput
    {
        /// <summary>
        /// A flags enum, so Up and Down can be set together as 3.
        /// </summary>
        [Flags]
        public enum Direction : byte
        {
            None = 0,
            Up = 1,
            Down = 2
        }

        public Direction Value;
    }

    public static class InputFrameExtensions
    {
        /// <summary>
        /// Returns the input of the first entry whose mask equals the argument exactly, or null; a
        /// combined mask only matches an entry with the same combination.
        /// </summary>
        public static AbilityInput GetAbilityInputByButton(this List<AbilityInputData> abilityInputDatas, AbilityState.AbilitiesMask abilitiesMask)
        {
            foreach (var abilityData in abilityInputDatas)
            {
                if (abilityData.GetAbilityMask() == abilitiesMask)
                {
                    return abilityData.Input;
                }
            }

            return null;
        }

        public static AbilityInput GetAbilityInputByAbilityMask(this List<AbilityInputData> abilityInputDatas, AbilityState.AbilitiesMask abilitiesMask)
        {
            foreach (var abilityData in abilityInputDatas)
            {
                if (abilityData.GetAbilityMask() == abilitiesMask)
                {
                    return abilityData.Input;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Removing inside the foreach is tolerated because the method returns right after; only
        /// the first match is removed.
        /// </summary>
        public static bool DeleteAbilityDataByButton(this List<AbilityInputData> abilityInputDatas, InputData.ButtonsEnum controlButton)
        {
            foreach (var abilityData in abilityInputDatas)
            {
                if (abilityData.ControlButton == controlButton)
                {
                    abilityInputDatas.Remove(abilityData);
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Keys on both mask and button, so one ability bound to two buttons keeps two entries;
        /// with no match, a new entry is built and appended.
        /// </summary>
        public static void UpdateAbilityData(this List<AbilityInputData> abilityInputDatas, InputData.ButtonsEnum controlButton, AbilityState.AbilitiesMask abilitiesMask, AbilityInput abilityInput)
        {
            foreach (var abilityData in abilityInputDatas)
            {
                //А это костыль по такой проблеме: если одну абилку повесить на 2 кнопки, то при получении инпута с кнопки будет посылаться 2 абилки (одна сработала, вторая проработала "вхолостую").
                if (abilityData.GetAbilityMask() == abilitiesMask && abilityData.ControlButton == controlButton)
                {
                    abilityData.Input = abilityInput;
                    return;
                }
            }
            AbilityInputData newAbility = AbilityUtils.GetAbilityInputData(abilitiesMask, abilityInput, controlButton);
            abilityInputDatas.Add(newAbility);
        }
        
    }

}
