// Stand-in for the Unity engine's ParticleSystemRenderMode (UnityEngine).
namespace UnityEngine
{
    public enum ParticleSystemRenderMode
    {
        Billboard = 0,
        Mesh = 4
    }
}
