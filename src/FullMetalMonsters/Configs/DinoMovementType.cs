/*
 * Whether a monster walks on the ground or flies.
 */
namespace FullMetalMonsters.Configs
{
    public enum DinoMovementType
    {
        Walking,
        Flying
    }
}
