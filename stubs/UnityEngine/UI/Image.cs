// Stand-in for the Unity engine's Image (UnityEngine.UI): keeps its sprite, draws nothing.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
