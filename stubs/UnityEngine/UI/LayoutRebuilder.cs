// Stand-in for the Unity engine's LayoutRebuilder (UnityEngine.UI): there is no layout to rebuild.
namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
