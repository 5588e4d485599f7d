// Stand-in for the Unity engine's AsyncOperation (UnityEngine): an operation that completes in a later frame, working.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal int doneFrame = int.MaxValue;

        public bool isDone => Time.frameCount >= doneFrame;

        public float progress => isDone ? 1f : 0f;
    }
}
