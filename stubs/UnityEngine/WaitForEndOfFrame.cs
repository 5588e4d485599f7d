// Stand-in for the Unity engine's WaitForEndOfFrame (UnityEngine): a coroutine wait until the end of the frame, working.
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
