/*
 * Base class for services that get update callbacks. Begin adds the service to the UpdateService
 * queue and End removes it, so subclasses only supply DoUpdate and UpdateQueue.
 */
using System.Collections.Generic;

namespace FullMetalMonsters.Core
{
    public abstract class UpdatableService: Service, IUpdatable
    {
        private readonly UpdateService _update;
        
        public abstract void DoUpdate(float delta);
        public abstract int UpdateQueue { get; }
        
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

        protected UpdatableService(UpdateService update)
        {
            _update = update;
        }

        public override void Begin()
        {
            base.Begin();
            _update.AddToUpdateQueue(this);
        }

        public override void End()
        {
            // Removal happens before base.End, the mirror of Begin, where base.Begin runs before
            // registration.
            _update.RemoveFromUpdateQueue(this);
            base.End();
        }
    }
}
