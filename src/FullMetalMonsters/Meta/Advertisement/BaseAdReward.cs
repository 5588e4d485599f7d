/*
 * Base view model for a post-match ad reward: Click raises OnClicked for bound UI, while each
 * subclass supplies the button text, the claim step and how a Present or Future reward type is
 * applied.
 */
using System;
using System.ComponentModel;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.UI;
using UnityWeld.Binding;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    abstract class BaseAdReward : ViewModel, IAdReward
    {
        public event Action OnClicked;

        [Binding]
        public string LidButtonText { get; protected set; }

        [Binding]
        public void Click()
        {
            OnClicked?.Invoke();
        }

        public abstract IPromise Claim(IProfileEditor profileEditor);
        public abstract void SetRewardType(RewardType t);
    }
}
