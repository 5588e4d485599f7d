// Stand-in for the Unity engine's Canvas (UnityEngine): draws nothing.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases()
        {
        }
    }
}
