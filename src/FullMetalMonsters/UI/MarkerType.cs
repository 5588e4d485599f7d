/*
 * Two marker kinds, one for allies and one for enemies.
 */
namespace FullMetalMonsters.UI
{
    public enum MarkerType
    {
        Ally,
        Enemy
    }
}
