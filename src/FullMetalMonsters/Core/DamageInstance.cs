using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// One hit received in a tick. A negative amount heals. Receivers may change Damage before the
    /// damage system sums it.
    /// </summary>
    public class DamageInstance
    {
        public DamageInstance(DamageType type, DamageInfo info, float damage)
        {
            Type = type;
            Info = info;
            Damage = damage;
        }

        public DamageType Type { get; }
        public DamageInfo Info { get; }
        public float Damage { get; set; }
    }
}
