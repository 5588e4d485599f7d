/*
 * Two projectile kinds: Gun and Rocket.
 */
namespace FullMetalMonsters.Core
{
    public enum ProjectileTypes
    {
        Gun,
        Rocket
    }
}
