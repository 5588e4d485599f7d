namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Values are the weapon group index plus one, so None selects no group.
    /// </summary>
    public enum ActiveWeaponGroup : byte
    {
        None = 0,
        First = 1,
        Second = 2
    }
}
