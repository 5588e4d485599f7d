namespace FullMetalMonsters.FX
{
    /// <summary>
    /// One playing copy of an effect: an instanced object or an emitted particle.
    /// </summary>
    public interface IVisualEffectInstance
    {
    }
}
