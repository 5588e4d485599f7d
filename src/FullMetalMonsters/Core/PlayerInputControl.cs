/*
 * Adds a Zenject PlaceholderFactory so PlayerInputControl instances are created through the
 * container with their dependencies injected.
 */
using FullMetalMonsters.UI;
using Zenject;

namespace FullMetalMonsters.Core
{
    public class PlayerInputControl : PlayerControl
    {
        public class Factory : PlaceholderFactory<PlayerInputControl>
        {
        }
    }
}
