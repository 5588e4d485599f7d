// Stand-in for the Unity engine's TouchPhase (UnityEngine).
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }
}
