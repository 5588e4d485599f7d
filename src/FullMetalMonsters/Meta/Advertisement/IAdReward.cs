/*
 * A claimable ad reward with property-change notification, a click event and a Present or Future
 * type; Claim works through an IProfileEditor.
 */
using System;
using System.ComponentModel;
using FullMetalMonsters.Meta.Shared;
using RSG;

namespace FullMetalMonsters.Meta.Advertisement
{
    public enum RewardType
    {
        Present,
        Future
    }

    public interface IAdReward : INotifyPropertyChanged
    {
        event Action OnClicked;
        IPromise Claim(IProfileEditor profileEditor);
        void SetRewardType(RewardType t);
    }
}
