using UnityEngine;
using UnityEngine.EventSystems;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// On-screen stick. The axes run from -1 to 1 as the finger moves from the stick's centre out
    /// to its radius in screen pixels. A dynamic stick centres where the finger lands; with
    /// Autoreset off the axes keep their last value after release, as cruise control.
    /// </summary>
    public class Joystick2Axis : MonoBehaviour, IJoystick2Axis, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField] private float _radius = 100f;

        private Vector2 _center;
        private Vector2 _axes;

        public bool IsDynamic { get; set; }
        public bool Autoreset { get; set; } = true;

        public float XAxis => _axes.x;
        public float YAxis => _axes.y;

        public void OnPointerDown(PointerEventData eventData)
        {
            _center = IsDynamic ? eventData.position : (Vector2) transform.position;
            OnDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            var offset = (eventData.position - _center) / _radius;
            _axes = offset.sqrMagnitude > 1f ? offset.normalized : offset;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (Autoreset)
                _axes = Vector2.zero;
        }
    }
}
