// Stand-in for the Unity engine's RigidbodyInterpolation (UnityEngine).
namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
        Extrapolate
    }
}
