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

            for (int i = 0; i < array.Length; i++)
            {
                var fn = array[i];
                try
                {
                    fn();
                }
                catch(System.Exception exc)
                {
                    Debug.LogException(exc);
                    // Rethrowing stops the rest of this batch; those actions are put back at the
                    // front of the queue and run next frame.
                    for (int j = array.Length - 1; j > i; j--)
                    {
                        _pending.Insert(0, array[j]);
                    }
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
