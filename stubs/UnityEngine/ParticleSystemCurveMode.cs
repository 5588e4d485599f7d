// Stand-in for the Unity engine's ParticleSystemCurveMode (UnityEngine).
namespace UnityEngine
{
    public enum ParticleSystemCurveMode
    {
        Constant,
        Curve,
        TwoCurves,
        TwoConstants
    }
}
