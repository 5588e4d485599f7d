// Stand-in for the Unity engine's immediate-mode GUI (UnityEngine): draws nothing.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Label(Rect position, string text)
        {
        }
    }
}
