/*
 * Wraps Unity Ads so the game can show ads by in-game placement. The constructor runs Begin, which
 * sets the SDK debug mode from a stored flag before initializing. Placement lookups map a
 * Placements value to an ad placement id through PlacementsConfig entries. When no id is found,
 * the state and readiness queries fall back to the SDK's default placement. ShowAd returns a
 * promise that settles with the ad's ShowResult.
 */
using System;
using FullMetalMonsters.Configs;
using static FullMetalMonsters.Core.PlayerPrefsUtils;
using RSG;
using UnityEngine;
using UnityEngine.Advertisements;
using Zenject;

namespace FullMetalMonsters.Ads
{
    public class AdsService : Service
    {
        [Inject] public ConfigService _configs;

        public const string AdsPlacementsFilePath = "Ads/AdsPlacements";
        private const string NoPlacement = "NoPlacement";

        public AdsService()
        {
            Begin();
        }

        public override void Begin()
        {
            base.Begin();
            Advertisement.debugMode = IsCheatsDebug;
            Debug.Log("[AdsService] Ad initialized");
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
        }

        /// <summary>
        /// Setting false deletes the stored key instead of storing false, so the getter reads the
        /// key's absence as off.
        /// </summary>
        public static bool IsCheatsDebug
        {
            get { return Storage.Get("DEBUG_VIDEO_ADS"); }
            set
            {
                if (value)
                {
                    Storage.Set("DEBUG_VIDEO_ADS", true);
                }
                else
                {
                    Storage.Delete("DEBUG_VIDEO_ADS");
                }
            }
        }

        /// <summary>
        /// Returns the PlacementId of the first config whose PlacementInGame matches, or null when
        /// no config matches.
        /// </summary>
        private string GetPlacementId(Placements placement)
        {
            string placementId = null;
            var placementConfig =
                _configs.GetAll<PlacementsConfig>().Find(pl => pl.PlacementInGame == placement);

            if (placementConfig != null)
            {
                placementId = placementConfig.PlacementId;
            }

            return placementId;
        }

        public PlacementState GetPlacementState(Placements placement)
        {
            string placementId = GetPlacementId(placement);

            if (!string.IsNullOrEmpty(placementId))
            {
                return Advertisement.GetPlacementState(placementId);
            }
            return Advertisement.GetPlacementState();
        }
        
        public bool IsAdsEnabled()
        {
            return Advertisement.isInitialized && Advertisement.isSupported;
        }

        public bool IsReady(Placements placement)
        {
            string placementId = GetPlacementId(placement);

            if (!string.IsNullOrEmpty(placementId))
            {
                return Advertisement.IsReady(placementId);
            }

            return Advertisement.IsReady();
        }

        /// <summary>
        /// The promise may already be resolved as Failed before Show is called; the callback below
        /// then leaves that result unchanged.
        /// </summary>
        public Promise<ShowResult> ShowAd(Placements placement)
        {
            var result = new Promise<ShowResult>();

            if (!IsReady(placement))
            {
                result.Resolve(ShowResult.Failed);
            }

            Debug.Log("[AdsService] Ad shown:" + placement);

            Action<ShowResult> resultCallback = (res) =>
            {
                // Only the first outcome settles the promise, so a later SDK callback cannot
                // overwrite an earlier Failed.
                if (result.CurState == PromiseState.Pending)
                {
                    result.Resolve(res);
                }
            };

            string placementId = GetPlacementId(placement);

            Advertisement.Show(placementId, new ShowOptions()
            {
                resultCallback = resultCallback
            });

            return result;
        }
    }
}
