// Stand-in for the state machine inside RSG's promises (C-Sharp-Promise), shared by Promise and Promise<T>: working.
using System;
using System.Collections.Generic;

namespace RSG
{
    internal sealed class Settlement<T>
    {
        private readonly List<Action> _onSettled = new List<Action>();
        private readonly List<Action<float>> _onProgress = new List<Action<float>>();
        private T _value;
        private Exception _error;

        public PromiseState State { get; private set; }

        public void Resolve(T value)
        {
            CheckPending("resolve");
            _value = value;
            Settle(PromiseState.Resolved);
        }

        public void Reject(Exception error)
        {
            CheckPending("reject");
            _error = error;
            Settle(PromiseState.Rejected);
        }

        public void Report(float progress)
        {
            CheckPending("report progress on");
            foreach (var handler in _onProgress.ToArray())
            {
                handler(progress);
            }
        }

        public void Listen(Action<T> onResolved, Action<Exception> onRejected, Action<float> onProgress)
        {
            Action run = () =>
            {
                if (State == PromiseState.Resolved)
                {
                    onResolved(_value);
                }
                else
                {
                    onRejected(_error);
                }
            };
            if (State != PromiseState.Pending)
            {
                run();
                return;
            }
            _onSettled.Add(run);
            if (onProgress != null)
            {
                _onProgress.Add(onProgress);
            }
        }

        public void ListenProgress(Action<float> onProgress)
        {
            if (State == PromiseState.Pending)
            {
                _onProgress.Add(onProgress);
            }
        }

        private void Settle(PromiseState state)
        {
            State = state;
            var handlers = _onSettled.ToArray();
            _onSettled.Clear();
            _onProgress.Clear();
            foreach (var handler in handlers)
            {
                handler();
            }
        }

        private void CheckPending(string action)
        {
            if (State != PromiseState.Pending)
            {
                // RSG throws its own PromiseStateException here; this stub throws
                // InvalidOperationException instead.
                throw new InvalidOperationException("Attempt to " + action + " a promise that is already in state: " + State);
            }
        }
    }
}
