/*
 * Describes something a weapon can aim at, as IWeapon.AimAt takes it: an aim point, its velocity,
 * a byte instance id and whether it is currently available for targeting.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface IAimTarget
    {
        Vector3 AimPoint { get; }
        Vector3 Velocity { get; }
        byte InstanceId { get;}
        bool IsAvailableForTargeting { get; }
    }
}
