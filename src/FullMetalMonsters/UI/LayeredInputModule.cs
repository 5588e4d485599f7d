/*
 * An EventSystem input module that lets one touch press several overlapping UI objects, one per
 * layer. Each Process runs the usual selected-object events, reads the current touches, refreshes
 * the stored duplicate touches from their source fingers and appends them to the list. For a
 * beginning touch it raycasts and keeps the first hit per layer. The hit that is already the
 * pointer's current raycast gets the real touch, while every other layer's hit gets a copy with
 * its own fingerId. That copy is kept in _duplicates so later frames mirror the source finger.
 * Duplicates whose phase is Ended or Canceled are dropped after the frame's processing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FullMetalMonsters.UI
{
    public class LayeredInputModule : StandaloneInputModule
    {
        private InputHelper _helper;

        public override void ActivateModule()
        {
            base.ActivateModule();
            // The helper wraps the module's input object, so it is created once activation has run
            // the base setup.
            _helper = new InputHelper(input);
        }

        private List<RaycastResult> cachedRaycastResults = new List<RaycastResult>();
        
        private List<DuplicatedTouch> _duplicates = new List<DuplicatedTouch>();
        
        public override void Process()
        {
            var handled = SendUpdateEventToSelectedObject();
            
            if (eventSystem.sendNavigationEvents)
            {
                if (!handled)
                    handled |= SendMoveEventToSelectedObject();

                if (!handled)
                    SendSubmitEventToSelectedObject();
            }

            var touches = _helper.GetTouches();
            // Duplicates are refreshed before being appended, so they are processed with this
            // frame's position and phase of their source finger.
            foreach (var d in _duplicates)
            {
                d.Update(touches);
            }
            
            touches.AddRange(_duplicates.Select(u => u.Target));
            
            foreach (var touch in touches)
            {
                var pointerData = GetTouchPointerEventData(touch, out var pressed, out var released);
                cachedRaycastResults.Clear();

                eventSystem.RaycastAll(pointerData, cachedRaycastResults);

                // Each further layer of the same touch gets a larger offset (+10000, then +20000),
                // so duplicates of one touch never share a fingerId and thus never share pointer
                // data.
                var duplicateId = 10000;
                
                if (touch.phase == TouchPhase.Began)
                {
                    // Only beginning touches fan out across layers; a touch with no raycast hits
                    // still yields one entry, the default current raycast.
                    foreach (var hit in GetLayered(cachedRaycastResults, pointerData.pointerCurrentRaycast))
                    {
                        if (hit.gameObject == pointerData.pointerCurrentRaycast.gameObject)
                        {
                            // The hit the event system already chose as current raycast receives
                            // the original pointer data unchanged.
                            Process(pointerData, pressed, released);
                        }
                        else
                        {
                            var duplicate = new DuplicatedTouch(touch, touch.fingerId + duplicateId);
                            _duplicates.Add(duplicate); 
                            duplicateId += 10000;
                            
                            var pointerData2 = GetTouchPointerEventData(duplicate.Target, out var pressed2, out var released2);
                            // Overriding the raycast makes the duplicate's press land on this
                            // layer's object instead of whatever the event system picked.
                            pointerData2.pointerCurrentRaycast = hit;
                            
                            Process(pointerData2, pressed2, released2);
                        }
                    }
                }
                else
                {
                    // Later phases of real touches and of duplicates are processed normally, each
                    // through its own pointer data, so a duplicate keeps driving the object it
                    // pressed.
                    Process(pointerData, pressed, released);    
                }
            }
            
            // Removal happens after processing, so a duplicate still delivers its release in the
            // frame its source ends.
            _duplicates.RemoveAll(u => u.Target.phase == TouchPhase.Ended  || u.Target.phase == TouchPhase.Canceled);
        }

        /// <summary>
        /// Handles press first, then either move and drag while held, or drops the pointer data on
        /// release so a reused fingerId starts fresh.
        /// </summary>
        private void Process(PointerEventData data, bool pressed, bool released)
        {
            ProcessTouchPress(data, pressed, released);
                
            if (!released)
            {
                ProcessMove(data);
                ProcessDrag(data);
            }
            else
                RemovePointerData(data);
        }

        /// <summary>
        /// Keeps the first hit of each layer in the order RaycastAll left the list, removing later
        /// ones in place, so the caller's list is changed too, e.g. hit layers [5, 5, 8] leave [5,
        /// 8]. An empty list yields the default hit alone.
        /// </summary>
        private RaycastResult[] GetLayered(List<RaycastResult> list, RaycastResult def)
        {
            if (list.Count == 0)
                return new[] {def};

            var layers = new HashSet<int>();

            // The index only advances when an entry is kept, since RemoveAt shifts the next entry
            // into the current slot.
            for (var i = 0; i < list.Count; )
            {
                var layer = list[i].gameObject.layer;
                if (layers.Contains(layer))
                    list.RemoveAt(i);
                else
                {
                    layers.Add(layer);
                    i++;
                }
            }

            return list.ToArray();
        }

        private class InputHelper
        {
            private readonly BaseInput _input;
            public InputHelper(BaseInput input)
            {
                _input = input;
            }
            
            public List<Touch> GetTouches()
            {
                // Reads every touch into a new list each call, so callers may append to it without
                // touching input state.
                var touches = new List<Touch>(_input.touchCount);
                
                for (var i = 0; i < _input.touchCount; ++i)
                {
                    touches.Add(_input.GetTouch(i));
                }

                return touches;
            }
        }

        /// <summary>
        /// A synthetic touch that follows a real finger under a different fingerId.
        /// </summary>
        private class DuplicatedTouch
        {
            private readonly int _sourceId;
            public Touch Target;

            public int SourceId => _sourceId;

            public DuplicatedTouch(Touch source, int id)
            {
                _sourceId = source.fingerId;
                Target = source.MakeCopy();
                Target.fingerId = id;
            }

            public void Update(List<Touch> touch)
            {
                // Looks up the source finger by its original id and copies position, delta and
                // phase, so the duplicate moves, ends or cancels together with it.
                var t = touch.Find(u => u.fingerId == _sourceId);
                
                Target.position = t.position;
                Target.deltaPosition = t.deltaPosition;             
                Target.phase = t.phase;
            }
        }
    }
}
