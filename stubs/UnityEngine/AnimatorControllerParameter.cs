// Stand-in for the Unity engine's AnimatorControllerParameter (UnityEngine): a parameter declared by an animator controller.
namespace UnityEngine
{
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
    }
}
