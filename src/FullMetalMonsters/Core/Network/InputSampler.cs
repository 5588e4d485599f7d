namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// One player's input history; Id is the player id.
    /// </summary>
    public class InputSampler : Sampler<InputData>
    {
    }
}
