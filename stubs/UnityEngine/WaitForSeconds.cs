// Stand-in for the Unity engine's WaitForSeconds (UnityEngine): a coroutine wait in scaled game time, working.
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
