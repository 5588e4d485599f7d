/*
 * A base for plain simulation systems that join the update service's queue when constructed and
 * leave it on Dispose. Subclasses implement DoUpdate and choose their queue through the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Core
{
    public abstract class UpdatableSystem : IUpdatable, IDisposable
    {
        private SimulationUpdateService _updateService;
        
        public abstract void DoUpdate(float delta);

        public UpdatableSystem(SimulationUpdateService updateService, int updateQueue)
        {
            UpdateQueue = updateQueue;
            _updateService = updateService;
            // Registration happens in the base constructor, before the subclass constructor body
            // has run.
            _updateService.AddToUpdateQueue(this);
        }

        public virtual void Dispose()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }
        
        public int UpdateQueue { get; private set; }
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    }
}
