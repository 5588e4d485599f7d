// Stand-in for the Unity engine's QualitySettings (UnityEngine): the values are kept, nothing is rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
        }
    }
}
