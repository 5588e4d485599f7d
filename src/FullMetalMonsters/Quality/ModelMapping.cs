namespace FullMetalMonsters.Quality
{
    /// <summary>
    /// What a DeviceModelMapping's Value is matched against.
    /// </summary>
    public enum ModelMapping
    {
        Undefined,
        Gpu,
        Resolution,
        GpuAndResolution
    }
}
