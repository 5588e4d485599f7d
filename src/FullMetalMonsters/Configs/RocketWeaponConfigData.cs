/*
 * Adds explosion, activation and target-tracking settings to a weapon config. After the base
 * post-parse, it loads a trajectory asset from Resources by its path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class RocketWeaponConfigData : WeaponConfigData
    {
        public float ExplosionRadius;
        public float ActivationRadius;
        public float TimeToActivateRocket;
        public bool TrackTarget;
        [AssetExist]
        public string TrajectoryConfigPath;

        [NonSerialized]
        public RocketTrajectoryConfig TrajectoryConfig;

        public override void PostParse(Dictionary<string, EntityWithId> configData)
        {
            base.PostParse(configData);
            // A null or empty path leaves TrajectoryConfig null without calling Resources.Load.
            // Resources.Load itself returns null when no asset of that type lies at the path.
            TrajectoryConfig = string.IsNullOrEmpty(TrajectoryConfigPath) ? null : Resources.Load<RocketTrajectoryConfig>(TrajectoryConfigPath);
        }
    }
}
