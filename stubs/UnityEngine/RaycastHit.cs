// Stand-in for the Unity engine's RaycastHit (UnityEngine): a physics query result value; the stand-in physics never fills one.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }
}
