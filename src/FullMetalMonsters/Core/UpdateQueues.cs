namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Simulation update queues, run lowest first: bots decide, weapon platforms settle on the
    /// moved bodies, aimers turn the turrets, weapons fire, then bites apply before the damage
    /// system (queue 5) sums the tick.
    /// </summary>
    public enum UpdateQueues
    {
        Ai = -1,
        Platforms = 1,
        Aimers = 2,
        TimeDependentActs = 3,
        WeaponApply = 4
    }
}
