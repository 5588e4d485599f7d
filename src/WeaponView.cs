/*
 * Holds a weapon's visual effects and plays them. The projectile effect is instantiated fresh on
 * each request, while the hit and explosion effects are returned as the serialized references.
 * Muzzle and disarm effects play through one shared VisualEffectParams object, and SetSounds adds
 * a SoundBankHolder that holds each given bank.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.FX;
using FullMetalMonsters.Sounds;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(SoundPlayer))]
public class WeaponView : MonoBehaviour, IWeaponView
{
    [SerializeField]
    public Transform _turret = null;
    [SerializeField]
    public Transform _shootingDummy = null;
    [SerializeField]
    private ComplexVisualEffect _hitEffect = null;
    [SerializeField]
    private ComplexVisualEffect _muzzleEffect = null;
    [SerializeField]
    private ComplexVisualEffect _projectilieEffect = null;
    [SerializeField]
    private ComplexVisualEffect _explosionEffect = null;
    [SerializeField]
    private ComplexVisualEffect _disarmEffect = null;
    public ComplexVisualEffect GetProjectileEffect()
    {
        if (_projectilieEffect == null) return null;
        return Instantiate(_projectilieEffect);
    }
    public ComplexVisualEffect GetExplosionEffect()
    {
        return _explosionEffect;
    }
    public ComplexVisualEffect GetHitEffect()
    {
        return _hitEffect;
    }

    public void PlayDisarmEffect(float duration)
    {
        // Plays only when the new duration exceeds the last one stored: 3 plays, then 2 does not
        // but is stored, then 2.5 plays.
        if (duration > _disarmDuration)
        {
            _params.TransformToAttach = _turret;
            _params.TimeToLive = duration;
            _disarmEffect?.Play(_params);
        }
        _disarmDuration = duration;
    }

    private readonly VisualEffectParams _params = new VisualEffectParams();
    private float _disarmDuration;

    public void PlayShootingEffect(Transform dummy)
    {
        // Reset here because _params is shared with PlayDisarmEffect, which leaves its own
        // duration in it.
        _params.TimeToLive = -1;
        _params.TransformToAttach = dummy;
        if (_muzzleEffect != null)
        {
            _muzzleEffect.Play(_params);
        }
    }

    public void SetSounds(List<string> soundBanks)
    {
        if (soundBanks == null || soundBanks.Count == 0) return;

        // Each call with a non-empty list adds another holder component.
        var holder = gameObject.AddComponent<SoundBankHolder>();
        foreach(var bank in soundBanks)
        {
            holder.Hold(bank);
        }
    }
}
