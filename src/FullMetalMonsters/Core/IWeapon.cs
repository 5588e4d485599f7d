/*
 * Weapon contract: aims at a target or a position, toggles shooting and reloads. Inject hands it
 * its instance, player, team and weapon ids plus an enemy flag, and it exposes its cooldown, model
 * and input button.
 */
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface IWeapon
    {
        void AimAt(IAimTarget target, Vector3 position, bool isTargetAimed);
        bool IsShooting { get; set; }
        void Inject(byte instanceId, byte playerId, byte teamId, byte weaponId, bool isEnemy);
        float Cooldown { get; }
        IWeaponModel Model { get; }
        InputData.ButtonsEnum InputBind { get; }
        void Reload();
    }
}
