// Stand-in for the Unity engine's Space (UnityEngine).
namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }
}
