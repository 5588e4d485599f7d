/*
 * An ISocialService kind, distinct by type, that adds no members.
 */
namespace FullMetalMonsters.Social
{
    public interface IGpgService : ISocialService
    {
    }
}
