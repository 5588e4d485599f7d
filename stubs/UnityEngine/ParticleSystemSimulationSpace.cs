// Stand-in for the Unity engine's ParticleSystemSimulationSpace (UnityEngine).
namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace
    {
        Local,
        World,
        Custom
    }
}
