using System;

namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// Kinetic and Energy are groups of the single kinds, for receive and block masks.
    /// </summary>
    [Flags]
    public enum DamageType
    {
        Bullet = 1,
        Laser = 2,
        Flame = 4,
        Rocket = 8,
        Bite = 16,
        Ability = 32,
        Cheat = 64,
        Kinetic = Bullet | Bite,
        Energy = Laser | Flame
    }
}
