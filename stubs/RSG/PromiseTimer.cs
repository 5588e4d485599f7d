// Stand-in for RSG's PromiseTimer (C-Sharp-Promise): promises that resolve as Update(deltaTime) advances time, working.
using System;
using System.Collections.Generic;

namespace RSG
{
    public class PromiseTimer
    {
        private readonly List<Wait> _waits = new List<Wait>();
        private float _time;

        public IPromise WaitFor(float seconds)
        {
            return WaitWhile(t => t.elapsedTime < seconds);
        }

        public IPromise WaitWhile(Func<TimeData, bool> predicate)
        {
            var wait = new Wait { Promise = new Promise(), Started = _time, Predicate = predicate };
            _waits.Add(wait);
            return wait.Promise;
        }

        public bool Cancel(IPromise promise)
        {
            var wait = _waits.Find(w => w.Promise == promise);
            if (wait == null)
            {
                return false;
            }
            _waits.Remove(wait);
            // Cancelling rejects with OperationCanceledException in this stub, unlike the
            // library's PromiseTimer, which rejects with its own PromiseCancelledException.
            wait.Promise.Reject(new OperationCanceledException("Promise was cancelled by user."));
            return true;
        }

        public void Update(float deltaTime)
        {
            _time += deltaTime;
            foreach (var wait in _waits.ToArray())
            {
                if (!_waits.Contains(wait))
                {
                    continue;
                }
                bool waiting;
                try
                {
                    // Only elapsedTime is set here, unlike the library's TimeData, which also
                    // gives the predicate deltaTime and elapsedUpdates.
                    waiting = wait.Predicate(new TimeData { elapsedTime = _time - wait.Started });
                }
                catch (Exception ex)
                {
                    _waits.Remove(wait);
                    wait.Promise.Reject(ex);
                    continue;
                }
                if (!waiting)
                {
                    _waits.Remove(wait);
                    wait.Promise.Resolve();
                }
            }
        }

        private class Wait
        {
            public Promise Promise;
            public float Started;
            public Func<TimeData, bool> Predicate;
        }
    }
}
