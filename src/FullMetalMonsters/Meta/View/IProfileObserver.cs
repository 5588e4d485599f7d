/*
 * Implemented by observers that react to UpdateProfile, which takes no arguments.
 */
using FullMetalMonsters.Meta.Shared;

namespace FullMetalMonsters.Meta.View
{
    public interface IProfileObserver
    {
        void UpdateProfile();
    }
}
