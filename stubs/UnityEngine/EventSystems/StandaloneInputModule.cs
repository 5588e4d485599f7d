// Stand-in for the Unity engine's StandaloneInputModule (UnityEngine.EventSystems): the members a subclass calls; with no pointer input they send no events.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class StandaloneInputModule : UIBehaviour
    {
        private readonly Dictionary<int, PointerEventData> _pointerData = new Dictionary<int, PointerEventData>();
        private BaseInput _input;

        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public BaseInput input => _input ??= GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();

        public virtual void ActivateModule()
        {
        }

        /// <summary>
        /// Empty in this stub; Unity's Process reads input and sends UI events every frame.
        /// </summary>
        public virtual void Process()
        {
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            return false;
        }

        protected bool SendMoveEventToSelectedObject()
        {
            return false;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            return false;
        }

        /// <summary>
        /// Unlike Unity's, this does no raycast, so pointerCurrentRaycast is never filled.
        /// </summary>
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            if (!_pointerData.TryGetValue(input.fingerId, out var data))
            {
                data = new PointerEventData(eventSystem) { pointerId = input.fingerId };
                _pointerData[input.fingerId] = data;
            }
            pressed = input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Ended || input.phase == TouchPhase.Canceled;
            data.delta = pressed ? Vector2.zero : input.position - data.position;
            data.position = input.position;
            return data;
        }

        /// <summary>
        /// Empty in this stub; Unity's sends the pointer press, release and click events.
        /// </summary>
        protected void ProcessTouchPress(PointerEventData pointerEvent, bool pressed, bool released)
        {
        }

        protected virtual void ProcessMove(PointerEventData pointerEvent)
        {
        }

        protected virtual void ProcessDrag(PointerEventData pointerEvent)
        {
        }

        protected void RemovePointerData(PointerEventData data)
        {
            _pointerData.Remove(data.pointerId);
        }
    }
}
