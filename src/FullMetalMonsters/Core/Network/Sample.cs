namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// The data a sampler holds for one simulation tick (or packet id).
    /// </summary>
    public class Sample<T>
    {
        public uint SimulationTick { get; set; }
        public T Data { get; set; }
    }
}
