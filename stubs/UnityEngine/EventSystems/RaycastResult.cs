// Stand-in for the Unity engine's RaycastResult (UnityEngine.EventSystems): one UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
