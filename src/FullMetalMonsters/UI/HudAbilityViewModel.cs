/*
 * Declares the contract the HUD uses for ability widgets, plus a MonoBehaviour base that stores
 * what Init receives: the resource factory, the ability state and the click callback. Subclasses
 * read these to load icons and report input, so Init must run before the first update or click
 * does anything useful.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public interface IHudAbility
    {
        void UpdateViewModel(CooldownedAbility state, Configs.AbilityConfigData config);
        void Init(IResourceFactory factory, AbilityState state, Action<bool, bool, AbilityInput, AbilityState.AbilitiesMask> clickCall);
        void DestroyViewModel();
    }

    public abstract class HudAbilityViewModel : ViewModelMonoBehaviour, IHudAbility
    {
        protected IResourceFactory _factory;
        /// <summary>
        /// Subclasses pass State.GetTypeId() as the last click-callback argument.
        /// </summary>
        public AbilityState State;
        /// <summary>
        /// The subclasses shown invoke it with a null check, so clicks before Init do nothing.
        /// </summary>
        protected Action<bool, bool, AbilityInput, AbilityState.AbilitiesMask> _clickCall;
        public abstract bool HaveAdditionalData { get; }

        public abstract AbilityInput Input { get; }
        public abstract void UpdateViewModel(CooldownedAbility state, Configs.AbilityConfigData config);

        public void Init(IResourceFactory factory, AbilityState state, Action<bool, bool, AbilityInput, AbilityState.AbilitiesMask> clickCall)
        {
            State = state;
            _factory = factory;
            _clickCall = clickCall;
        }

        /// <summary>
        /// Not virtual: the flight subclass hides it and implements IHudAbility again, so calls
        /// through the interface still reach its cleanup.
        /// </summary>
        public void DestroyViewModel()
        {
            Destroy(gameObject);
        }
    }
}
