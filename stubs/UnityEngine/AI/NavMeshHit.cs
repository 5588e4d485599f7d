// Stand-in for the Unity engine's NavMeshHit (UnityEngine.AI): the result of a NavMesh query.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }
}
