using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.FX;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// What a damage source deals and how its hits look: one per weapon or ability, shared by all
    /// its projectiles and damage instances.
    /// </summary>
    public class DamageInfo
    {
        public byte SenderInstanceId;
        public byte SenderPlayerId;
        public byte TeamId;
        public DamageType Type;
        public EntityWithId Config;
        public bool IsReflected;
        public StatusEffectInfo StatusEffect = new StatusEffectInfo();

        public short ProjectileLifetimeMax;
        public int CollisionMask;
        public int DamageMask;

        public ComplexVisualEffect Projectile;
        public ComplexVisualEffect Hit;
        public ComplexVisualEffect Explosion;
        public Dictionary<MaterialType, string> HitSounds;
    }
}
