// Stand-in for the Unity engine's SleepTimeout (UnityEngine).
namespace UnityEngine
{
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
