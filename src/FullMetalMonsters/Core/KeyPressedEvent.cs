/*
 * Carries the key code that SignalBus raises for an Escape press.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public class KeyPressedEvent
    {
        public KeyCode Button;
    }
}
