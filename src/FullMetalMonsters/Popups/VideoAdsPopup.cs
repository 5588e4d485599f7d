/*
 * Shows the rewarded-video choices. Show copies the view counts, restore count and timer from
 * IAdsInfo, fills Rewards, hooks each reward's click and returns a promise. That promise resolves
 * with the clicked reward, or with null when Close is used, and the popup's GameObject is then
 * destroyed.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
    [Binding]
    public class VideoAdsPopup : ViewModelMonoBehaviour
    {
        private RSG.Promise<IAdReward> _visiblePromise;

        [Binding]
        public bool IsVideoRewardRestoreTimerActive { get; private set; }

        [Binding]
        public TimeSpan VideoRewardRestoreTimer { get; private set; }

        [Binding]
        public int ViewsAvailableCount { get; private set; }

        [Binding]
        public int ViewsTotalCount { get; private set; }

        [Binding]
        public int BattleRestoreCount { get; private set; }

        [Binding]
        public bool IsInterstitial { get; private set; }

        [Binding]
        public ObservableList<IAdReward> Rewards { get; } = new ObservableList<IAdReward>();

        public RSG.IPromise<IAdReward> Show(IAdsInfo rewards, IEnumerable<IAdReward> adRewards)
        {
            IsInterstitial = rewards.IsInterstitial;
            ViewsAvailableCount = rewards.AvailableViews;
            ViewsTotalCount = rewards.TotalViews;
            BattleRestoreCount = rewards.ViewsByMatch;
            IsVideoRewardRestoreTimerActive = rewards.IsVideoRewardRestoreTimerActive;
            VideoRewardRestoreTimer = rewards.VideoRewardRestoreTimer;
            Rewards.Clear();
            foreach (var reward in adRewards)
            {
                // Each handler captures its own reward, because a foreach variable is scoped per
                // iteration.
                reward.OnClicked += () => Finish(reward);
                Rewards.Add(reward);
            }
            
            this.AllProperiesChange();
            gameObject.SetActive(true);
            // Calling Show again while a choice is pending returns the same promise instead of a
            // new one.
            return _visiblePromise ?? (_visiblePromise = new RSG.Promise<IAdReward>());
        }

        [Binding]
        public void Close()
        {
            Finish(null);
        }

        private void Finish(IAdReward reward)
        {
            // After the first finish the promise is gone, so a later click or Close does nothing.
            if (_visiblePromise == null)
            {
                return;
            }
            gameObject.SetActive(false);
            var promise = _visiblePromise;
            // Cleared before resolving so that continuations cannot reach the settled promise
            // through this field.
            _visiblePromise = null;
            promise.Resolve(reward);
            Destroy(gameObject);
        }
    }
}
