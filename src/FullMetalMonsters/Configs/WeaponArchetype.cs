namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// Which fire button a weapon answers to.
    /// </summary>
    public enum WeaponArchetype
    {
        Sustain,
        Burst
    }
}
