using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues actions from any thread and runs them on Unity's main thread in Update.
/// </summary>
public class Dispatcher : MonoBehaviour
{
    private readonly List<System.Action> _pending = new List<System.Action>();

    public void Invoke(System.Action fn)
    {
        lock (_pending)
        {
            _pending.Add(fn);
        }
    }

    void InvokePending()
    {
        lock (_pending)
        {
            // The queue is copied and cleared before running, so actions queued from inside a
            // callback run next frame.
            var array = _pending.ToArray();
            _pending.Clear();

            foreach(var fn in array)
            {
                try
                {
                    fn();
                }
                catch(System.Exception exc)
                {
                    Debug.LogException(exc);
                    // Rethrowing stops the rest of this batch; those actions are already cleared
                    // and are lost.
                    throw;
                }
            }
        }
    }

    private void Update()
    {
        InvokePending();
    }
}
