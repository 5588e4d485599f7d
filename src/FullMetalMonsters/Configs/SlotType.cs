namespace FullMetalMonsters.Configs
{
    /// <summary>
    /// Flags: the hangar matches a slot to a weapon with a bitwise AND.
    /// </summary>
    [System.Flags]
    public enum SlotType
    {
        Small = 1,
        Large = 2
    }
}
