/*
 * Display data for a dino: config, names, description, level, rarity, icons and grade flags, plus
 * stat values each paired with a Progress value. Health, armor and shield each also have a Have
 * flag; speed, damage and bite range have none.
 */
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta
{
    public interface IDinoParametersInfo : IGradeInfo
    {
        DinoConfigData Data { get; }

        string Name { get; }
        string TypeName { get; }
        string Description { get; }
        int Level { get; }
        RareLevel Rarity { get; }
        string IconPath { get; }
        string OfferIconPath { get; }

        bool HaveHealth { get; }
        float DinoHealth { get; }
        float DinoHealthProgress { get; }

        float DinoSpeed { get; }
        float DinoSpeedProgress { get; }

        float DinoDamage { get; }
        float DinoDamageProgress { get; }

        float DinoBiteRange { get; }
        float DinoBiteRangeProgress { get; }

        bool HaveArmor { get; }

        float DinoArmor { get; }
        float DinoArmorProgress { get; }

        bool HaveShield { get; }

        float DinoShield { get; }
        float DinoShieldProgress { get; }
    }
}
