// Stand-in for the Unity engine's AnimatorUpdateMode (UnityEngine).
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        AnimatePhysics,
        UnscaledTime
    }
}
