// Stand-in for the Unity engine's Collider (UnityEngine): a shape with settings and no physics; its bounds are a point at the transform.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
}
