// Stand-in for the Unity engine's MeshRenderer (UnityEngine): draws nothing.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
