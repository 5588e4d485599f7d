/*
 * Runs the post-match ad offer and the standalone ad flows (free currency, upgrade boost) on top
 * of the ads service, and exposes view counts and restore timers read from the profile and config.
 * After a match, ShowPostMatchReward rolls an interstitial chance and builds a list of candidate
 * rewards tagged Present or Future. Only when the profile holds ADS_TOKEN currency does it run the
 * interstitial path (video first, then reward popup) or the rewarded path (popup first, then a
 * placement-specific video). Every video goes through ShowAd, which logs it and reports it to
 * analytics, and a reward is claimed through the profile editor only when the video result is not
 * Failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Ads;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Popups;
using RSG;
using UnityEngine.Advertisements;
using Zenject;

namespace FullMetalMonsters.Meta.Advertisement
{
    class AdManager : IAdManager, IAdsInfo
    {
        private readonly IProfileProvider _profileProvider;
        private readonly AdsService _adsService;
        private readonly IGeneralPopupService _popupService;
        private readonly IProfileEditor _profileEditor;
        private readonly ConfigService _config;
        private readonly AnalyticsDataProvider _analyticsDataProvider;
        private readonly IResourceFactory _resources;
        private readonly ITimeProvider _timeProvider;

        /// <summary>
        /// Set by each ShowPostMatchReward call before rewards are collected, and keeps that value
        /// on the instance until the next call.
        /// </summary>
        public bool IsInterstitial { get; private set; }

        /// <summary>
        /// Both post-match paths check this before showing anything and resolve without a popup or
        /// video when ads are disabled or the service is not running.
        /// </summary>
        private bool IsAvailable
        {
            get { return _adsService.IsAdsEnabled() && _adsService.IsRunning; }
        }

        public AdManager(AdsService adsService, IProfileProvider profileProvider, IGeneralPopupService popupService,
            IProfileEditor profileEditor, IResourceFactory resources, ConfigService config, AnalyticsDataProvider analyticsDataProvider, ITimeProvider timeProvider)
        {
            Log("Created");
            _adsService = adsService;
            _profileProvider = profileProvider;
            _popupService = popupService;
            _profileEditor = profileEditor;
            _resources = resources;
            _config = config;
            _analyticsDataProvider = analyticsDataProvider;
            _timeProvider = timeProvider;
        }

        public IPromise ShowPostMatchReward(CalculatedBattleResultDto battleResult)
        {
            Log("ShowPostMatchReward started");

            // The type must be decided before CollectRewards, which stamps it on every reward; it
            // becomes Present only when the interstitial roll succeeds.
            var rewardType = RewardType.Future;

            IsInterstitial = TryShowInterstitial();
            if (IsInterstitial)
            {
                rewardType = RewardType.Present;
            }

            var adRewards = CollectRewards(battleResult, rewardType);

            // Rewards are collected even with no views left; the ADS_TOKEN balance only gates
            // whether any popup or video appears, and with zero tokens the call resolves at once.
            if (HasViewsAfterMatch())
            {
                if (IsInterstitial)
                {
                    // Either path's rejection is logged here with the exception through the Error
                    // helper.
                    return ProcessInterstitial(adRewards)
                        .Then(() => { Log("ShowPostMatchReward finish SUCCESS"); },
                            exception => { Error("ShowPostMatchReward finish FAILED", exception); });
                }

                return ProcessRewarded(adRewards).Then(() => { Log("ShowPostMatchReward finish SUCCESS"); },
                    exception => { Error("ShowPostMatchReward finish FAILED", exception); });
            }

            Log("ShowPostMatchReward skipped: have not enough VIEWS");
            return Promise.Resolved();
        }

        private bool HasViewsAfterMatch()
        {
            // Any positive ADS_TOKEN balance counts as having a view left.
            return  _profileProvider.Profile.GetCurrency("ADS_TOKEN") > 0;
        }

        private bool TryShowInterstitial()
        {
            // The probability is derived from config and the current profile; a true roll switches
            // this match to the interstitial flow.
            return PlayerProfileUtils.GetInterstitalChance(_config, _profileProvider.Profile).Chance();
        }

        public bool HasFreeGold()
        {
            // Free gold needs both the free-video gold currency and at least one ADS_TOKEN; either
            // at zero hides the offer.
            return _profileProvider.Profile.GetCurrency(PredefinedConstants.ID_FREE_VIDEO_GOLD) > 0
                   && _profileProvider.Profile.GetCurrency("ADS_TOKEN") > 0; 
        }

        private bool MatchRewardRoll()
        {
            return true;
        }

        public DateTime RestoreDateTime(string currencyId)
        {
            var restoreTimeInHours = _config.GetDesignInt(PredefinedConstants.DesignVariables.Ads.RestoreTime(currencyId), 0);
            // The restore time is counted from UTC midnight and compared with UtcNow; e.g. a design
            // value of 6 gives today 06:00, pushed to tomorrow 06:00 once that time has passed.
            var restoreDate = DateTime.UtcNow.Date + TimeSpan.FromHours(restoreTimeInHours);
            // The comparison is strict, so a restore time exactly equal to now stays on today.
            if (restoreDate < DateTime.UtcNow)
            {
                restoreDate += TimeSpan.FromDays(1);
            }
            return restoreDate;
        }

        public IPromise TakeUpgradeReduce(EntityInstance entityInstance, Placements placements)
        {
            // Any result other than Failed, including Skipped, applies the upgrade boost; a Failed
            // video resolves with no profile change.
            return ShowAd(placements).Then(u => u != ShowResult.Failed
                ? _profileEditor.UpgradeBoost(entityInstance)
                : Promise.Resolved());
        }

        public bool IsAvaialble(Placements placements)
        {
            // Readiness is asked per placement, unlike IsAvailable, which checks ads as a whole.
            return _adsService.IsReady(placements);
        }

        public IPromise TakeFreeCurrency(StoreCurrencyConfigData cfg)
        {
            // The switch runs inside the promise chain; an item id other than hard or soft
            // currency yields a rejected promise, so the BuyItem step after it never runs.
            return Promise.Resolved().Then(() =>
            {
                switch (cfg.ItemId)
                {
                    case PredefinedConstants.ID_HARD_CURRENCY:
                        return ShowAd(Placements.FreeCurrencyGold);
                    case PredefinedConstants.ID_SOFT_CURRENCY:
                        return ShowAd(Placements.FreeCurrencySoft);
                    default:
                        return Promise<ShowResult>.Rejected(
                            new Exception("Unknown ad reward: " + cfg.ItemId));
                }
            }).Then(u => u != ShowResult.Failed
                ? _profileEditor.BuyItem(cfg, null, PredefinedConstants.ScreenId.BankScreen.ToString(), -1)
                : Promise.Resolved());
        }
        

        public IEnumerable<StoreCurrencyConfigData> GetCurrencyAds(string currencyId)
        {
            // Keeps entries priced in ADS_TOKEN for the requested item that are available and not
            // locked; the sequence is empty when none match.
            return _config.GetAll<StoreCurrencyConfigData>()
                .Where(u =>
                    u.IsAvailable && !u.Locked
                                                 && u.PriceCurrency == "ADS_TOKEN" 
                                                 && u.ItemId == currencyId);
        }

        private List<IAdReward> CollectRewards(CalculatedBattleResultDto battleResult, RewardType t)
        {
            // Rewards are added in a fixed order: one speed-up per running upgrade timer, then
            // each free-gold offer, then the match multiplier.
            var r = new List<IAdReward>();
            
            // upgrades
            foreach (var info in _profileProvider.Profile.UpgradesTimers)
            {
                r.Add(new UpgradeSpeedUpReward(info, _profileProvider.Profile, _resources, _config));
            }

            // free gold
            if (HasFreeGold())
            {
                r.AddRange(GetCurrencyAds(PredefinedConstants.ID_HARD_CURRENCY).Select(cfg  => new CurrencyReward(cfg, _config, _resources)));
            }
            
            // match reward
            if (MatchRewardRoll())
            {
                r.Add(new MatchMultipliedReward(battleResult, _profileProvider.Profile, _config));
            }

            // All rewards share the type decided from the interstitial roll.
            r.ForEach(u => u.SetRewardType(t));

            return r;
        }

        public int AvailableViews
        {
            get { return _profileProvider.Profile.GetCurrency("ADS_TOKEN"); }
        }

        public int TotalViews
        {
            // 5 is passed to GetDesignInt as the default when the design variable is not set.
            get { return _config.GetDesignInt("ADS_MaxCurrency_ADS_TOKEN", 5); }
        }

        public int ViewsByMatch
        {
            get
            {
                var value = _config.Get<MatchMultiplierConfigData>("Conquest.GuaranteedReward_ADS_TOKEN");
                // The cast to int drops any fractional part of the configured value.
                return (int) value.Value;
            }
        }

        public bool IsVideoRewardRestoreTimerActive
        {
            get { return _profileProvider.Profile.CanCatchAdditionalVideoViews(_timeProvider); }
        }
        
        public TimeSpan VideoRewardRestoreTimer 
        {
            get { return _profileProvider.Profile.VideoRewardTimer(_timeProvider); }
        }

        private IPromise ProcessInterstitial(List<IAdReward> adRewards)
        {
            // Rewards are logged through their ToString, joined with commas.
            Log($"ProcessInterstitial {Placements.PostmatchInterstitial} FOR [{string.Join(",", adRewards)}]");

            // With ads unavailable or nothing to offer, the interstitial path only logs and
            // resolves.
            if (IsAvailable && adRewards.Count > 0)
            {
                return ShowAd(Placements.PostmatchInterstitial)
                    .Then(result =>
                    {
                        Log($"Result of Video: {result}");
                        // Any non-failed result opens the reward popup; a Failed video resolves
                        // with null so the next step skips the claim.
                        if (result != ShowResult.Failed)
                        {
                            return _popupService.ShowAdReward(this, adRewards)
                                .Then(reward =>
                                {
                                    Log("Result of popup: " + (reward != null ? reward.ToString() : "null"));
                                    return reward;
                                });
                        }

                        return Promise<IAdReward>.Resolved(null);
                    })
                    .Then(reward =>
                    {
                        // Null means either the video failed or the player picked nothing in the
                        // popup.
                        if (reward == null)
                        {
                            Log("Reward not selected, claim skipped");
                            return Promise.Resolved();
                        }

                        Log($"Claim reward for {reward}");
                        return reward.Claim(_profileEditor)
                            .Then(() => { Log("Reward claimed"); });
                    });
            }
            else
            {
                return Promise.Resolved().Then(() =>
                    Log($"ProcessInterstitial {Placements.PostmatchInterstitial} skipped IsAvaialble={IsAvailable}, rewardsCount={adRewards.Count}"));
            }
        }

        private IPromise ProcessRewarded(List<IAdReward> adRewards)
        {
            Log("ProcessRewarded FOR [" + String.Join(",", adRewards) + "]");
            // Unlike the interstitial path, the popup comes first and the video is shown only
            // after the player picks a reward.
            if (IsAvailable && adRewards.Count > 0)
            {
                return _popupService.ShowAdReward(this, adRewards).Then(reward =>
                    {
                        Log("Result of popup: " + (reward != null ? reward.ToString() : "null"));
                        return reward;
                    })
                    .Then(reward =>
                    {
                        if (reward == null)
                        {
                            Log("Reward not selected, claim and video skipped");
                            return Promise.Resolved();
                        }

                        // The video placement follows the chosen reward's type, so analytics
                        // record which offer was watched.
                        Placements placement = GetPostmatchPlacement(reward);
                        return ShowAd(placement).Then(result =>
                        {
                            Log($"Result of Video: {result}");
                            // Skipped as well as Finished results lead to the claim; only Failed
                            // withholds the reward.
                            if (result != ShowResult.Failed)
                            {
                                Log($"Claim reward for {reward}");
                                return reward.Claim(_profileEditor)
                                    .Then(() => { Log("Reward claimed"); });
                            }

                            return Promise.Resolved();
                        });
                    });
            }
            else
            {
                return Promise.Resolved().Then(() =>
                    Log($"ProcessRewarded skipped IsAvaialble={IsAvailable}, rewardsCount={adRewards.Count}"));
            }
        }
        
        Placements GetPostmatchPlacement(IAdReward reward)
        {
            // Reward types not matched here fall back to the interstitial placement.
            switch (reward)
            {
                case CurrencyReward w:
                    return Placements.PostmatchFreeGold;
                case MatchMultipliedReward w:
                    return Placements.PostmatchIncreaseReward;
                case UpgradeSpeedUpReward w:
                    return Placements.PostmatchUpgradeTimeSkip;
                default:
                    return Placements.PostmatchInterstitial;
            }
        }

        private IPromise<ShowResult> ShowAd(Placements placement)
        {
            Log($"ShowAd {placement} start with state {_adsService.GetPlacementState(placement)}");
            // Each finished video is reported to analytics by placement and result name before the
            // result is passed on down the chain.
            return _adsService.ShowAd(placement).Then(r =>
            {
                Log($"ShowAd {placement} finish '{r}'");
                _analyticsDataProvider.OnVideoAds(placement.ToString(), r.ToString());
                
                return r;
            });
        }

        private void Log(string msg)
        {
            // All messages are logged under the class name so both post-match paths can be traced
            // together.
            Network.NamedLogger.Log(nameof(AdManager), msg);
        }

        private void Error(string msg, Exception exception)
        {
            Network.NamedLogger.Error(nameof(AdManager), exception, msg);
        }
    }
}
