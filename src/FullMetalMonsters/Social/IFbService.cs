/*
 * An ISocialService kind that adds no members of its own.
 */
namespace FullMetalMonsters.Social
{
    public interface IFbService : ISocialService
    {
    }
}
