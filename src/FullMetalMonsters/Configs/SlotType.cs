namespace FullMetalMonsters.Configs
{
    public enum SlotType
    {
        Small,
        Large
    }
}
