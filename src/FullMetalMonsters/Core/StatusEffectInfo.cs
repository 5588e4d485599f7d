namespace FullMetalMonsters.Core
{
    /// <summary>
    /// A status effect that a hit applies. Duration is in simulation ticks; 0 applies none.
    /// </summary>
    public class StatusEffectInfo
    {
        public StatusEffect Effect;
        public byte Duration;
    }
}
