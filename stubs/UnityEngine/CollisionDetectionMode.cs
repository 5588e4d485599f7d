// Stand-in for the Unity engine's CollisionDetectionMode (UnityEngine).
namespace UnityEngine
{
    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous
    }
}
