// Stand-in for the Unity engine's SphereCollider (UnityEngine): shape settings, kept.
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds => new Bounds(transform.position + center, Vector3.one * (radius * 2f));
    }
}
