// Stand-in for the Unity engine's AnalyticsResult (UnityEngine.Analytics): present so the namespace the code imports exists; the code uses none of it.
namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }
}
