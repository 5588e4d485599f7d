// Stand-in for the Unity engine's WaitForSecondsRealtime (UnityEngine): a coroutine wait in unscaled game time, working.
namespace UnityEngine
{
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double waitUntil = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0)
                {
                    waitUntil = Time.realNow + waitTime;
                }
                if (Time.realNow < waitUntil)
                {
                    return true;
                }
                waitUntil = -1;
                return false;
            }
        }
    }
}
