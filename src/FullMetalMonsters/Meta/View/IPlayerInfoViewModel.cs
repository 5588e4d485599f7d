/*
 * Fills a player info view from a PlayerProfile.
 */
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Meta.View
{
    public interface IPlayerInfoViewModel
    {
        void SetPlayer(PlayerProfile profile);
    }
}
