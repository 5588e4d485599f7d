/*
 * IWeaponModel is a disposable view with tower and shooting-dummy transforms that attaches to a
 * slot with a platform stabilizer and can detach. IWeaponView hands out projectile, explosion and
 * hit effects and plays disarm and shooting effects.
 */
using System;
using FullMetalMonsters.Configs;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface IWeaponModel:IDisposable, IView
    {
        Transform Tower { get; }
        Transform ShootingDummy { get; }
        void AttachToSlot(Transform root, Transform platformStabilizer);
        void Detach();
    }

    public interface IWeaponView
    {
        FX.ComplexVisualEffect GetProjectileEffect();
        FX.ComplexVisualEffect GetExplosionEffect();
        FX.ComplexVisualEffect GetHitEffect();
        void PlayDisarmEffect(float duration);
        void PlayShootingEffect(Transform dummy);
    }
}
