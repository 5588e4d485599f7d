// Stand-in for the Unity engine's AnimatorStateInfo (UnityEngine): the state of an animator layer; the stand-in animator is always at the start.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime => 0f;
    }
}
