/*
 * Status effects are numbered from 1, so the default zero value matches none of them.
 */
namespace FullMetalMonsters.Core
{
    public enum StatusEffect
    {
        Silence = 1,
        Root = 2,
        Stealth = 3,
        Reflect = 4,
        Disarm = 5,
        Stun = 6
    }
}
