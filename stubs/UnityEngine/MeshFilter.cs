// Stand-in for the Unity engine's MeshFilter (UnityEngine): holds a mesh.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
