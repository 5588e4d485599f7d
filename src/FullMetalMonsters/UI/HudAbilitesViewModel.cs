/*
 * Builds the HUD ability buttons in the order the dino config lists them and keeps them in step
 * with the match. Each listed id is looked up in the abilities list, and the state at the same
 * index in abilityStates is used. Abilities that are missing, hidden from the HUD or not
 * cooldown-based get no button. View models are reused by slot, created from a Resources prefab
 * when a slot is new, and any left over beyond the last used slot are destroyed.
 */
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudAbilitesViewModel : ViewModelMonoBehaviour, IHudAbilitiesView
    {
        [SerializeField]
        private Transform _abilitiesParentTransform;
        [Inject]
        private IResourceFactory _resourceFactory;
        [Inject]
        protected MatchSettings _matchSettings;
        /// <summary>
        /// Slot order matches the HUD order. Only SetAbilities adds and removes entries.
        /// </summary>
        private List<IHudAbility> Abilities { get; } = new List<IHudAbility>();

        public void SetAbilities(List<Core.AbilityState> abilityStates, List<Core.IAbility> abilities,
            DinoConfigData dinoConfigData)
        {
            // Counts the slots filled so far. It falls behind i whenever an ability is skipped.
            int index = 0;
            for (int i = 0; i < dinoConfigData.Abilities.Count; i++)
            {
                var abilityId = dinoConfigData.Abilities[i];
                // abilities and abilityStates must be parallel lists, because this index is used
                // to read both.
                var abilityIndex = abilities.FindIndex(u => u.GetConfig().Id == abilityId);
                if (abilityIndex < 0) continue;

                var abilityConfig = abilities[abilityIndex].GetConfig();
                if (!abilityConfig.VisibleInHud)
                {
                    continue;
                }

                var ability = abilityStates[abilityIndex] as Core.CooldownedAbility;
                if (ability == null)
                {
                    continue;
                }

                if (Abilities.Count < index + 1)
                {
                    // The copy fixes the slot number inside each click callback; the lambda would
                    // otherwise capture index, which keeps changing.
                    int abIndex = index;
                    HudAbilityViewModel model;

                    // Flight abilities use the flight prefab and get match settings; all other
                    // abilities use the standard button prefab.
                    if (ability is Core.FlightState)
                    {
                        var flightAb = Resources.Load<HudAbilityFlightViewModel>("FlightAbilityDefaultElement");
                        var flightModel = Instantiate(flightAb, _abilitiesParentTransform);
                        flightModel.Init(_resourceFactory, ability, (isPressed, haveAdditionalData, additionalData, mask) => ClickAbility(abIndex, isPressed, haveAdditionalData, additionalData, mask),
                            _matchSettings);
                        model = flightModel;
                    }
                    else
                    {
                        var buttonAbility = Resources.Load<HudAbilityButtonViewModel>("AbilityDefaultElement");
                        model = Instantiate(buttonAbility, _abilitiesParentTransform);
                        model.Init(_resourceFactory, ability, (isPressed, haveAdditionalData, additionalData, mask) => ClickAbility(abIndex, isPressed, haveAdditionalData, additionalData, mask));
                    }


                    model.Init(_resourceFactory, ability, (isPressed, haveAdditionalData, additionalData, mask) => ClickAbility(abIndex, isPressed, haveAdditionalData, additionalData, mask));
                        

                    Abilities.Add(model);
                }

                UpdateAbilityView(ability, Abilities[index], abilityConfig);
                
                index++;
            }
            // Extra slots are removed from the end. With 3 slots filled and 5 view models, the
            // last two are destroyed.
            while (Abilities.Count > index)
            {
                var model = Abilities[Abilities.Count - 1];
                Abilities.RemoveAt(Abilities.Count - 1);
                model.DestroyViewModel();
            }
        }

        private void UpdateAbilityView(Core.CooldownedAbility state, IHudAbility viewModel, AbilityConfigData config)
        {
            if (viewModel != null)
            {
                viewModel.UpdateViewModel(state, config);
            }
        }

        /// <summary>
        /// Does nothing by default; subclasses override it. The index is the HUD slot, not the
        /// position in the abilities list.
        /// </summary>
        protected virtual void ClickAbility(int index, bool isPressed, bool haveAdditionalData, Core.AbilityInput abilityInput, Core.AbilityState.AbilitiesMask mask)
        {

        }

    }
}
