// Stand-in for the Unity engine's BoxCollider (UnityEngine): shape settings, kept.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }
}
