namespace FullMetalMonsters.Core.Network
{
    /// <summary>
    /// One player's state history; Id is the player id.
    /// </summary>
    public class PlayerStateSampler : Sampler<PlayerState>
    {
    }
}
