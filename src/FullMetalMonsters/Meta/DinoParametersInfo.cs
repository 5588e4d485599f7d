/*
 * Builds a read-only, data-bound summary of one dino config for the UI. Raw stats are read live
 * from the config data, while each progress ratio is computed once in the constructor by dividing
 * the dino's own value by `config.GetMaxDinoValue` for the same selector. Rarity comes from the
 * matching store config entry. Shield and armor are looked up among the dino's abilities. A
 * missing shield or armor reports -1 as its value and 0 as its progress; armor can instead fall
 * back to health when `UseHpAsArmor` is set.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta
{
    [Binding]
    public class DinoParametersInfo : IDinoParametersInfo, IGradeInfo
    {
        public DinoConfigData Data { get; }

        public DinoParametersInfo(DinoConfigData data, ConfigService config)
        {
            // Must be assigned before any `GetMaxValue` call, because that method reads `Data`.
            Data = data;

            Rarity = config.GetStoreDinoConfigDataByDinoConfigData(data).RareLevel;

            // Progress is this dino's stat over the largest one in the config: for example, health
            // 300 against a maximum of 600 gives 0.5.
            DinoHealthProgress = GetMaxValue(config, u => u.Health);
            DinoSpeedProgress = GetMaxValue(config, u => u.MoveSpeed);
            DinoDamageProgress = GetMaxValue(config, u => u.BiteDamage);
            DinoBiteRangeProgress = GetMaxValue(config, u => u.BiteRange);
            
            // `FirstOrDefault` gives null when no ability has the Shield type, so the cast yields
            // null and the else branch runs.
            var shieldAbilityData = (ShieldAbilityConfigData) Data.AbilitiesData.FirstOrDefault(u =>
                u.AbilityType == Core.AbilityState.AbilitiesMask.Shield);

            if (shieldAbilityData != null)
            {
                HaveShield = true;
                DinoShield = shieldAbilityData.ShieldMaxHp;
                // Dinos without a shield produce -1 in this selector, so they still supply a
                // number to the maximum lookup.
                DinoShieldProgress = GetMaxValue(config, cfg => ((ShieldAbilityConfigData)cfg.AbilitiesData.FirstOrDefault(u =>
                        u.AbilityType == Core.AbilityState.AbilitiesMask.Shield))?.ShieldMaxHp ?? -1);
            }
            else
            {
                DinoShield = -1;
                DinoShieldProgress = 0;
            }
            
            var armorAbilityData = (ArmorAbilityConfigData) Data.AbilitiesData.FirstOrDefault(u =>
                u.AbilityType == Core.AbilityState.AbilitiesMask.Armor);

            if (armorAbilityData != null)
            {
                HaveArmor = true;
                // The armor amount is read from the `ShieldMaxHp` field of the armor ability
                // config.
                DinoArmor = armorAbilityData.ShieldMaxHp;
                DinoArmorProgress = GetMaxValue(config, cfg => ((ArmorAbilityConfigData) cfg.AbilitiesData.FirstOrDefault(u =>
                        u.AbilityType == Core.AbilityState.AbilitiesMask.Armor))?.ShieldMaxHp ?? -1);
            }
            else if (Data.UseHpAsArmor)
            {
                // Health doubles as armor here, so this branch relies on `DinoHealthProgress`
                // having been set earlier in the constructor.
                HaveArmor = true;
                DinoArmor = DinoHealth;
                DinoArmorProgress = DinoHealthProgress;
            }
            else
            {
                DinoArmor = -1;
                DinoArmorProgress = 0;
            }
        }

        private float GetMaxValue(ConfigService config, Func<DinoConfigData, float> selector)
        {
            return selector.Invoke(Data) / config.GetMaxDinoValue(selector);
        }

        [Binding] public string Name => Data.LidName;
        [Binding] public string TypeName => Data.TypeLid;
        [Binding] public string Description => Data.DescriptionLid;
        
        [Binding] public int Level => Data.Level;
        
        [Binding] public RareLevel Rarity { get; }
        
        [Binding] public string IconPath => Data.IconPath;
        /// <summary>
        /// Falls back to the regular icon when no offer icon is configured.
        /// </summary>
        [Binding] public string OfferIconPath => Data.OfferIconPath ?? IconPath;
        
        /// <summary>
        /// Reports false when health is shown as armor, so the same value is not displayed twice.
        /// </summary>
        [Binding] public bool HaveHealth => Data.Health > 0 && !Data.UseHpAsArmor;
        [Binding] public float DinoHealth => Data.Health;
        [Binding] public float DinoHealthProgress { get; }
        
        [Binding] public float DinoSpeed => Data.MoveSpeed;
        [Binding] public float DinoSpeedProgress { get; }
        
        [Binding] public float DinoDamage => Data.BiteDamage;
        [Binding] public float DinoDamageProgress { get; }
        
        [Binding] public float DinoBiteRange => Data.BiteRange;
        [Binding] public float DinoBiteRangeProgress { get; }

        [Binding] public bool HaveShield { get; }
        [Binding] public float DinoShield { get; }
        [Binding] public float DinoShieldProgress { get; }
        
        [Binding] public bool HaveArmor { get; }
        [Binding] public float DinoArmor { get; }
        [Binding] public float DinoArmorProgress { get; }
        
        /// <summary>
        /// At most one of these four flags is true, depending on the single `Rarity` value.
        /// </summary>
        [Binding] public bool IsNormal => Rarity == RareLevel.Normal;
        [Binding] public bool IsRare => Rarity == RareLevel.Rare;
        [Binding] public bool IsEpic => Rarity == RareLevel.Epic;
        [Binding] public bool IsLegendary => Rarity == RareLevel.Legendary;
    }
}
