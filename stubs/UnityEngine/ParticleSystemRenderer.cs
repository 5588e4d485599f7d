// Stand-in for the Unity engine's ParticleSystemRenderer (UnityEngine): draws nothing; keeps its render mode.
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
    }
}
