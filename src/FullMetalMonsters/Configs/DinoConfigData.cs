/*
 * One level of a monster's config: body and prefabs, movement and flight speeds, bite attack,
 * sounds, weapon slots and ability ids. PostParse runs the base post-parse and then turns the
 * Abilities ids into AbilitiesData. GetMaxArmor and GetMaxShield read from that resolved list.
 * Until PostParse has run, they see an empty list and return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    [ConfigCategory("CommonConfigCategory")]
    public class DinoConfigData : UpgradableEntityConfigData
    {
        /// <summary>
        /// Body kind, e.g. "Organic", which picks the hit surface material.
        /// </summary>
        public string Type;
        public string TypeLid;
        public string DescriptionLid;
        public string WeaknessLid;
        public string OfferIconPath;
        public string ViewPrefab;
        public string PhysicPrefab;
        public string PilotPose;
        public DinoSize Size;
        public DinoMovementType MovementType;
        public float Health;
        public bool UseHpAsArmor;
        public float Mass = 1;
        /// <summary>
        /// Speeds are in km/h.
        /// </summary>
        public float MoveSpeed;
        public float FlyUpSpeed;
        public float FlyDownSpeed;
        public float StationaryTurnSpeed;
        public float Resistance;
        public float GravityMultiplier = 1;
        public float MinimumLandingDistance;
        public float Height;
        public float AnimationSpeedMultiplier = 1;
        public float AnimationSpeedRunMultiplier = 1;
        public float AnimationBirdWalkMultiplier = 1;
        public float BiteDamage;
        public float BiteRange;
        public float BiteAngle;
        /// <summary>
        /// Seconds between bites, and from the start of a bite to its hit.
        /// </summary>
        public float BiteTimeout = 1;
        public float BiteTimer;
        public string BiteDamageSound;
        public string BiteTissueHitSound;
        public string BiteMetalHitSound;
        public string FootstepSound;
        public string FlystepSound;
        public string DeathSound;
        public List<string> SoundBanks = new List<string>();
        public List<SlotType> WeaponSlots = new List<SlotType>();
        /// <summary>
        /// Slot indices fired by the second weapon group.
        /// </summary>
        public List<int> WeaponGroup = new List<int>();
        [OtherEntity]
        public List<string> Abilities = new List<string>();

        /// <summary>
        /// Filled by PostParse in the same order as Abilities. It stays empty before that, and it
        /// is not serialized.
        /// </summary>
        [NonSerialized]
        public List<AbilityConfigData> AbilitiesData = new List<AbilityConfigData>();

        /// <summary>
        /// Returns ShieldMaxHp of the first armor ability in AbilitiesData. It is 0 when the
        /// monster has no such ability.
        /// </summary>
        public float GetMaxArmor()
        {
            return AbilitiesData.OfType<ArmorAbilityConfigData>().FirstOrDefault()?.ShieldMaxHp ?? 0;
        }

        /// <summary>
        /// Same lookup as GetMaxArmor, but for the first shield ability.
        /// </summary>
        public float GetMaxShield()
        {
            return AbilitiesData.OfType<ShieldAbilityConfigData>().FirstOrDefault()?.ShieldMaxHp ?? 0;
        }

        public override void PostParse(Dictionary<string, EntityWithId> configData)
        {
            base.PostParse(configData);
            // Indexing throws KeyNotFoundException when an ability id has no entry in configData.
            // The cast throws when the id names an entity that is not an ability config.
            AbilitiesData = Abilities.Select(id => (AbilityConfigData) configData[id]).ToList();
        }
    }
}
