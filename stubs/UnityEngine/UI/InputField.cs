// Stand-in for the Unity engine's InputField (UnityEngine.UI): keeps its text.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public string text { get; set; } = string.Empty;
    }
}
