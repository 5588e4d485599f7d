using System;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Typed publish/subscribe channel keyed by the event type.
    /// </summary>
    public interface ISignalBus
    {
        /// <summary>
        /// Subscribe to event
        /// </summary>
        IDisposable Subscribe<T>(Func<T, bool> eventHandler);
        
        /// <summary>
        /// Invoke signal
        /// </summary>
        bool RaiseEvent<T>(T ev);
    }
}
