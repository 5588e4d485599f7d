using UnityEngine;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// One projectile in flight. Lifetime is the time left in seconds; ParticleId 0 means its
    /// visual has not been started yet.
    /// </summary>
    public class Projectile
    {
        public DamageInfo Info;
        public Vector3 Position;
        public Vector3 Direction;
        public float Speed;
        public float Lifetime;
        public uint ParticleId;
        public short TargetId;
        public Vector3 TargetPoint;
        public Vector3 ShotStartPosition;
        public Vector2 RandomData;
    }
}
