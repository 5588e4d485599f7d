// Stand-in for the Unity engine's Mesh (UnityEngine): keeps the geometry arrays it is given; nothing is uploaded or drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }

        public void MarkDynamic()
        {
        }

        public void Clear()
        {
            vertices = null;
            uv = null;
            triangles = null;
        }
    }
}
