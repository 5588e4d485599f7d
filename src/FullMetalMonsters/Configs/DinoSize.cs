/*
 * Size classes of a monster, from Small up to Giant.
 */
namespace FullMetalMonsters.Configs
{
    public enum DinoSize
    {
        Small,
        Medium,
        Big,
        Giant
    }
}
