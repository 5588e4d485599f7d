/*
 * Shows a player's weapons on the HUD, or clears them.
 */
using FullMetalMonsters.Core;

namespace FullMetalMonsters.UI
{
    public interface IHudWeaponsView
    {
        void SetWeapons(PlayerWeapons weapons);
        void Clear();
    }
}
