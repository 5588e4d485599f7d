/*
 * Pins down UpdateService ordering: items run by ascending UpdateQueue, with ties kept in
 * insertion order. A pass must also survive an item removing itself and an item that throws.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class UpdateServiceTests
    {
        /// <summary>
        /// Minimal IUpdatable whose DoUpdate only runs the given callback and ignores delta. The
        /// removal test expects its UpdateQueueNode to be null once it is removed.
        /// </summary>
        private class Item : IUpdatable
        {
            private readonly Action _onUpdate;

            public Item(int queue, Action onUpdate)
            {
                UpdateQueue = queue;
                _onUpdate = onUpdate;
            }

            public int UpdateQueue { get; }
            public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
            public void DoUpdate(float delta) => _onUpdate();
        }

        [Fact]
        public void LowerQueuesRunFirstAndEachQueueInInsertionOrder()
        {
            var service = new UpdateService();
            var order = new List<string>();
            service.AddToUpdateQueue(new Item(5, () => order.Add("5a")));
            service.AddToUpdateQueue(new Item(-3, () => order.Add("-3")));
            service.AddToUpdateQueue(new Item(5, () => order.Add("5b")));
            service.AddToUpdateQueue(new Item(1, () => order.Add("1")));

            service.Update(0.1f);

            // Trace: -3 < 1 < 5, and 5a was added before 5b, so the two queue-5 items keep their
            // add order.
            Assert.Equal(new[] { "-3", "1", "5a", "5b" }, order);
        }

        [Fact]
        public void AnItemRemovingItselfDuringItsUpdateLeavesTheRestRunning()
        {
            var service = new UpdateService();
            var order = new List<string>();
            Item self = null;
            service.AddToUpdateQueue(new Item(0, () => order.Add("a")));
            // self is assigned before any update runs, and the lambda captures the variable, so
            // the closure removes this very item.
            self = new Item(0, () => { order.Add("self"); service.RemoveFromUpdateQueue(self); });
            service.AddToUpdateQueue(self);
            service.AddToUpdateQueue(new Item(0, () => order.Add("c")));

            service.Update(0.1f);
            service.Update(0.1f);

            // The first pass runs all three and removes self mid-pass. The second pass sees only a
            // and c.
            Assert.Equal(new[] { "a", "self", "c", "a", "c" }, order);
            Assert.Null(self.UpdateQueueNode);
        }

        [Fact]
        public void AFailingItemIsLoggedAndTheQueueGoesOn()
        {
            var service = new UpdateService();
            var order = new List<string>();
            service.AddToUpdateQueue(new Item(0, () => throw new InvalidOperationException("boom")));
            service.AddToUpdateQueue(new Item(0, () => order.Add("after")));

            service.Update(0.1f);

            // The throwing item records nothing, and its exception does not stop the next item.
            Assert.Equal(new[] { "after" }, order);
        }
    }
}
