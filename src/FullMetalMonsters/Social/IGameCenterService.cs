/*
 * The Game Center sign-in, an ISocialService adding no members.
 */
namespace FullMetalMonsters.Social
{
    public interface IGameCenterService : ISocialService
    {
    }
}
