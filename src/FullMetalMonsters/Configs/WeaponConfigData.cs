/*
 * One level of a weapon: slot fit, fire button, damage kind and amount, clip, burst and reload
 * timing, projectile, range, dispersion, aiming, hit layer masks and sounds. DPS derives a
 * sustained damage rate from the clip and reload fields, and IsLight classifies the slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class WeaponConfigData : UpgradableEntityConfigData
    {
        public string OfferIconPath;
        public string ViewPrefab;
        public string PhysicPrefab;
        public SlotType SlotType;
        public string SlotTypeLid;
        public WeaponArchetype Archetype;
        public DamageType DamageType = DamageType.Bullet;
        public float Damage;
        /// <summary>
        /// Shots per second.
        /// </summary>
        public float FireRate = 1;
        /// <summary>
        /// A byte, so a clip holds at most 255 shots.
        /// </summary>
        public byte AmmoCount = 1;
        public byte BurstSize = 1;
        public float BurstDelay;
        public int ShotPelletsCount = 1;
        /// <summary>
        /// Seconds to refill the whole clip.
        /// </summary>
        public float ReloadTime = 1;
        public bool ContinuousReload;
        public float ProjectileSpeed;
        public float ProjectileLifetimeMax;
        public float MinRange;
        public float MaxRange;
        public bool CanShootLessThenRange = true;
        public bool CanShootMoreThenRange = true;
        public float Dispersion;
        public bool UseNormalDispersion;
        public bool IsTargetRequired;
        public bool HasAimer;
        public float AimingSpeed;
        public float AimerPredictionTime;
        public LayerMask DamageLayerMaskEnemy;
        public LayerMask DamageLayerMaskAlly;
        public string ShotSound;
        public string ReloadStopSound;
        public string HitSoundTissueSound;
        public string HitSoundMetalSound;
        public List<string> SoundBanks = new List<string>();

        /// <summary>
        /// Damage per second over a clip and its reload, rounded.
        /// </summary>
        public int DPS
        {
            get
            {
                // Time to empty a clip plus time to reload it. For example, AmmoCount 6 at
                // FireRate 2 with ReloadTime 1 gives 6 / 2 + 1 = 4 seconds.
                var clipTime = AmmoCount / FireRate + ReloadTime;
                // Continuing the example with Damage 10 and ShotPelletsCount 3 gives 10 * 3 * 6 /
                // 4 = 45. A clip time of zero or less returns 0 instead of dividing.
                return clipTime > 0 ? Mathf.RoundToInt(Damage * ShotPelletsCount * AmmoCount / clipTime) : 0;
            }
        }

        public bool IsLight()
        {
            // Any value other than exactly Large counts as light, so a slot type of Small | Large
            // (3) is light.
            return SlotType != SlotType.Large;
        }
    }
}
