/*
 * Four grade flags: normal, rare, epic and legendary.
 */
namespace FullMetalMonsters.Meta
{
    public interface IGradeInfo
    {
        bool IsNormal { get; }
        bool IsRare { get; }
        bool IsEpic { get; }
        bool IsLegendary { get; }
    }
}
