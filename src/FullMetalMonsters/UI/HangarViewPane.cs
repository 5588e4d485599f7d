/*
 * Turns touch drags on the hangar view into camera input. With one pointer dragging, XAxis and
 * YAxis give its movement this event. When a second pointer starts dragging, both pointers move to
 * the pinch set, and Delta reports how much the gap between them changed. Every value is divided
 * by the screen width, so it doesn't depend on resolution.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace FullMetalMonsters.UI
{
    public class HangarViewPane : MonoBehaviour, IZoomInput, IJoystick2Axis, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [Inject]
        public void Init(IHangarInputConsumer consumer)
        {
            consumer.Inject(this, this);
        }

        private readonly Dictionary<int, PointerEventData> _pointers = new Dictionary<int, PointerEventData>();
        private readonly Dictionary<int, PointerEventData> _scalePointers = new Dictionary<int, PointerEventData>();

        public float Delta
        {
            get
            {
                // The result is positive when the fingers move together. A gap of 300 px that
                // shrinks to 270 px on a 1080 px wide screen gives 30 / 1080 ≈ 0.028.
                if (_scalePointers.Count != 2) return 0;
                var a = _scalePointers.Values.First();
                var b = _scalePointers.Values.Last();
                var prev1 = a.position - a.delta;
                var prev2 = b.position - b.delta;
                var prevMagnitude = (prev1 - prev2).magnitude;
                var magnitude = (a.position - b.position).magnitude;
                return (prevMagnitude - magnitude) / Screen.width;
            }
        }

        public float XAxis
        {
            get { return _pointers.Count == 1 ? _pointers.First().Value.delta.x / Screen.width : 0; }
        }

        public float YAxis
        {
            // The vertical movement is also divided by width, not height, so both axes use the
            // same scale.
            get { return _pointers.Count == 1 ? _pointers.First().Value.delta.y / Screen.width : 0; }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Dictionary.Add throws if a pointer id is already being tracked.
            _pointers.Add(eventData.pointerId, eventData);

            if (_pointers.Count == 2)
            {
                foreach (var pointer in _pointers)
                {
                    // Once moved, the two pointers count only toward the pinch. A third finger
                    // that starts later is tracked as a single drag.
                    _scalePointers.Add(pointer.Key, pointer.Value);
                }
                _pointers.Clear();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // The pointer is removed from whichever set holds it. After the first pinch finger
            // lifts, Delta reads 0 because the count is no longer 2.
            if (!_pointers.Remove(eventData.pointerId))
            {
                _scalePointers.Remove(eventData.pointerId);
            }

        }

        /// <summary>
        /// Unity's event system sends begin and end drag only to objects that also handle drag, so
        /// this empty handler is needed. The getters read the stored event data instead.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
        }
    }
}
