/*
 * Receives a hit notice carrying the byte id of the enemy.
 */
namespace FullMetalMonsters.UI
{
    public interface IDamageReceivedView
    {
        void HitReceived(byte enemyId);
    }
}
