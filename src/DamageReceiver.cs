/*
 * Targetable component with a mask of accepted damage types and an empty, overridable hit hook.
 */
using FullMetalMonsters.Configs;
using UnityEngine;

public class DamageReceiver : PlayerTargeter
{
    public DamageType DamageReceiveMask { get; set; }

    public virtual void PlayHit(Vector3 position)
    {
    }
}
