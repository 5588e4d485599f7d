/*
 * Plays an effect from parameters, stops one by uint id, and takes a count through Reserve.
 */
namespace FullMetalMonsters.FX
{
    public interface IVisualEffect
    {
        void Play(VisualEffectParams parameters);
        void Stop(uint id);
        void Reserve(int count);
    }
}
