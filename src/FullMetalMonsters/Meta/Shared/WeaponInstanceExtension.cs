/*
 * Holds a static extension class for weapon instances, with no members.
 */
namespace FullMetalMonsters.Meta.Shared
{
    public static class WeaponInstanceExtension
    {
    }
}
