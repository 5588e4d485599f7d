// Stand-in for Zenject's MemoryPool<TValue> (Extenject DI): reuses despawned items, working.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class MemoryPool<TValue>
    {
        private readonly Stack<TValue> _inactive = new Stack<TValue>();
        private Func<TValue> _create;

        internal void Setup(Func<TValue> create, int initialSize)
        {
            _create = create;
            for (var i = 0; i < initialSize; i++)
            {
                _inactive.Push(create());
            }
        }

        public TValue Spawn()
        {
            return _inactive.Count > 0 ? _inactive.Pop() : _create();
        }

        public void Despawn(TValue item)
        {
            // Zenject also runs OnDespawned and asserts against double returns; this stub does
            // neither.
            _inactive.Push(item);
        }
    }
}
