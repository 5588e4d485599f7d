/*
 * Fills the HUD ability display from ability states, abilities and the monster's config data.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;

namespace FullMetalMonsters.UI
{
    public interface IHudAbilitiesView
    {
        void SetAbilities(List<AbilityState> abilityStates, List<IAbility> abilities, DinoConfigData dinoConfigData);
    }
}
