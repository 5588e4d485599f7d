using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.Core
{
    // A basic implementation of the Message pattern: classes can exchange events
    // without holding references to each other.
    internal class SignalBus : MonoBehaviour, ISignalBus
    {
        // Each subscription is wrapped in its own handler object so that it can be
        // removed individually, and so that the same event can be subscribed to
        // multiple times, each with a different callback.

        private readonly Dictionary<Type, List<IHandler>> _subscribers = new Dictionary<Type, List<IHandler>>();

        private interface IHandler
        {
            bool Invoke(object o);
        }

        private class Handler<T> : IHandler
        {
            private readonly Func<T, bool> _call;

            public Handler(Func<T, bool> call)
            {
                _call = call;
            }

            public bool Invoke(object o)
            {
                return _call((T) o);
            }
        }

        private List<IHandler> GetSubscribers(Type t)
        {
            // The lock guards only the lookup; the returned list is then modified and iterated
            // outside it.
            lock (_subscribers)
            {
                List<IHandler> value;
                if (!_subscribers.TryGetValue(t, out value))
                    _subscribers.Add(t, value = new List<IHandler>());
                return value;
            }
        }

        public IDisposable Subscribe<T>(Func<T, bool> eventHandler)
        {
            var handler = new Handler<T>(eventHandler);
            GetSubscribers(typeof(T)).Add(handler);
            // Disposing removes only this subscription's wrapper, leaving other callbacks for the
            // same type in place.
            return new ActionDisposable(() => GetSubscribers(typeof(T)).Remove(handler));
        }

        public bool RaiseEvent<T>(T ev)
        {
            var subscribers = GetSubscribers(typeof(T));
            // Walks from the newest subscriber to the oldest, so later subscribers get the first
            // chance to handle the event. Going backwards also lets a handler remove itself
            // without skipping others.
            for (var i = subscribers.Count - 1; i >= 0; i--)
                if (subscribers[i].Invoke(ev))
                    return true;

            // False means no subscriber consumed it, including when there are none.
            return false;
        }

        private void Update()
        {
            // Only the Escape key, which is the device back key, is turned into an event.
            CheckKey(KeyCode.Escape);
        }

        private void CheckKey(KeyCode code)
        {
            if (Input.GetKeyDown(code))
                RaiseEvent(new KeyPressedEvent {Button = code});
        }
    }
}
