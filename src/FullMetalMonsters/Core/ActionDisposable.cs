/*
 * Wraps an action so that disposing the object, such as at the end of a using block, runs it.
 */
using System;

namespace FullMetalMonsters.Core
{
    internal class ActionDisposable : IDisposable
    {
        private readonly Action _call;

        public ActionDisposable(Action call)
        {
            _call = call;
        }

        public void Dispose()
        {
            _call();
        }
    }
}
