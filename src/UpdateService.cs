/*
 * Calls DoUpdate on registered IUpdatables grouped by their integer UpdateQueue: groups run in
 * ascending key order, and members run in the order they were added. Each updatable stores its own
 * list node, which marks membership and lets removal work even while a pass is in progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class UpdateService : Service, IUpdateService
{
    private LinkedListNode<IUpdatable> _currentlyUpdatingNode;
    private LinkedListNode<IUpdatable> _lastElementToUpdate;
    private List<int> _queuesCache;
    private readonly Dictionary<int, LinkedList<IUpdatable>> _updatablesList = new Dictionary<int, LinkedList<IUpdatable>>();
    public UpdateService()
    {
        Begin();
    }

    #region IService interface

    public void AddToUpdateQueue(IUpdatable up)
    {
        // A non-null node means the updatable is already queued, so a second add is ignored.
        if (up.UpdateQueueNode != null) return;
        if (!_updatablesList.ContainsKey(up.UpdateQueue)) _updatablesList.Add(up.UpdateQueue, new LinkedList<IUpdatable>());
        up.UpdateQueueNode = _updatablesList[up.UpdateQueue].AddLast(up);

        // During a pass the stop marker starts as null, so the first node added to the running
        // queue becomes the marker and waits for the next pass.
        if (_lastElementToUpdate == null)
        {
            _lastElementToUpdate = up.UpdateQueueNode;
        }
    }

    public void RemoveFromUpdateQueue(IUpdatable up)
    {
        if (up.UpdateQueueNode == null) return;

        if (!_updatablesList.ContainsKey(up.UpdateQueue)) _updatablesList.Add(up.UpdateQueue, new LinkedList<IUpdatable>());

        if (_currentlyUpdatingNode == up.UpdateQueueNode)
        {
            // If the removed node is the one due next, the pass skips ahead to its successor.
            _currentlyUpdatingNode = _currentlyUpdatingNode.Next;
        }

        if (_lastElementToUpdate == up.UpdateQueueNode)
        {
            _lastElementToUpdate = _lastElementToUpdate.Previous;
        }

        _updatablesList[up.UpdateQueue].Remove(up.UpdateQueueNode);
        up.UpdateQueueNode = null;
    }

    public void Update(float delta)
    {
        // Keys are never removed, so a changed count means a new queue; keys 5, 0 and 2 run as 0,
        // 2, 5, and a queue added mid-pass starts on the next Update.
        if (_queuesCache == null || _queuesCache.Count != _updatablesList.Keys.Count)
        {
            _queuesCache = new List<int>(_updatablesList.Keys);
            _queuesCache.Sort();
        }

        if (_queuesCache.Count > 0)
        {
            foreach(int queue in _queuesCache)
            {
                UpdateQueue(queue, delta);
            }
        }
    }
    #endregion

    private void UpdateQueue(int queue, float delta)
    {
        if (_updatablesList.ContainsKey(queue) && _updatablesList[queue].First != null)
        {
            _lastElementToUpdate = _updatablesList[queue].Last.Next;
            _currentlyUpdatingNode = _updatablesList[queue].First;
            do
            {
                var toUpdate = _currentlyUpdatingNode;
                // Advancing before DoUpdate lets an updatable remove itself without breaking the
                // walk.
                _currentlyUpdatingNode = _currentlyUpdatingNode.Next;

                try
                {
                    toUpdate.Value.DoUpdate(delta);
                }
                catch(Exception exc)
                {
                    Debug.LogException(exc);
                }
            } while (_currentlyUpdatingNode != _lastElementToUpdate && _currentlyUpdatingNode != null);
        }
    }
}
