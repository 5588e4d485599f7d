// Stand-in for Zenject's MonoKernel (Extenject DI): ticks a context's ITickables each Update and disposes its disposables on destroy.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal class MonoKernel : MonoBehaviour
    {
        internal List<ITickable> Tickables { get; set; } = new List<ITickable>();

        internal DisposableManager Disposables { get; set; }

        private void Update()
        {
            foreach (var tickable in Tickables)
            {
                tickable.Tick();
            }
        }

        private void OnDestroy()
        {
            Disposables?.Dispose();
        }
    }
}
