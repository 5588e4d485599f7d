// Stand-in for the Unity engine's Renderer (UnityEngine): draws nothing; keeps its material and enabled state; its bounds are a point at the transform.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get => _material ??= new Material();
            set => _material = value;
        }

        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
}
