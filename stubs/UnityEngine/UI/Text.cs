// Stand-in for the Unity engine's Text (UnityEngine.UI): keeps its text, draws nothing.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = string.Empty;
    }
}
