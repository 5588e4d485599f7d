// Stand-in for the Unity engine's Scrollbar (UnityEngine.UI): draws nothing.
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
    }
}
