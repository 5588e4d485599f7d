using System.Collections.Generic;

/// <summary>
/// An item that an IUpdateService updates each pass, in the order of its queue.
/// </summary>
public interface IUpdatable
{
    int UpdateQueue { get; }
    LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
    void DoUpdate(float delta);
}
