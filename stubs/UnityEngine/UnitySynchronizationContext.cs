// Stand-in for the Unity engine's main-thread synchronization context (UnityEngine): awaits resume on the player loop's thread, each frame.
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        private static readonly UnitySynchronizationContext instance = new UnitySynchronizationContext();
        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state)
        {
            queue.Enqueue((d, state));
        }

        /// <summary>Makes the context the calling (player loop) thread's, and runs what was posted to it.</summary>
        internal static void ExecuteTasks()
        {
            if (Current != instance)
            {
                SetSynchronizationContext(instance);
            }
            int count = instance.queue.Count;
            while (count-- > 0 && instance.queue.TryDequeue(out var task))
            {
                try
                {
                    task.callback(task.state);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
