/*
 * Four rarity tiers: Normal, Rare, Epic and Legendary.
 */
namespace FullMetalMonsters.Configs
{
    public enum RareLevel
    {
        Normal,
        Rare,
        Epic,
        Legendary
    }
}
