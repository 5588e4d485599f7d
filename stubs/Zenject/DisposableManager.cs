// Stand-in for Zenject's DisposableManager (Extenject DI): disposes a context's disposables when the context goes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class DisposableManager
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            if (disposable != null && !_disposables.Contains(disposable))
            {
                _disposables.Add(disposable);
            }
        }

        /// <summary>
        /// Disposes in the order added; Zenject's DisposableManager first sorts by execution-order
        /// priority.
        /// </summary>
        public void Dispose()
        {
            var disposables = _disposables.ToArray();
            _disposables.Clear();
            foreach (var disposable in disposables)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
