/// <summary>
/// Bus hierarchy flags with the values 1 and 2, and master at 128.
/// </summary>
public enum AkBusHierarchyFlags
{
    AkBusHierarchy_Primary = 1,
    AkBusHierarchy_Secondary = 2,
    AkBusHierarchy_IsMaster = 128
}
