/*
 * Groups disposables so one Dispose call disposes every added item in insertion order and then
 * empties the list, which makes a second Dispose a no-op.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core
{
    internal class CompositeDisposable: IDisposable
    {
        private readonly List<IDisposable> _innerList = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            _innerList.Add(disposable);
        }

        /// <summary>
        /// Removes only the first matching entry and does not dispose it.
        /// </summary>
        public void Remove(IDisposable disposable)
        {
            _innerList.Remove(disposable);
        }

        public void Dispose()
        {
            foreach (var disposable in _innerList)
            {
                disposable.Dispose();
            }

            _innerList.Clear();
        }
    }
}
