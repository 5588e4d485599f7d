/*
 * Turns right-button mouse drags into a two-axis joystick reading. While the button is held, each
 * axis is the mouse movement since the last update, scaled by the sensitivity; otherwise both axes
 * are zero. State is recomputed at most once per frame by whichever axis is read first, so XAxis
 * and YAxis agree within a frame.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public class MouseViewPane: IJoystick2Axis
    {
        private int _lastFrame;
        private Vector3 _prevPos = Vector3.zero;
        private Vector2 _result = Vector2.zero;
        private void UpdateState()
        {
            if(_lastFrame == Time.frameCount)
                return;
            _lastFrame = Time.frameCount;

            if (Input.GetMouseButton(1))
                _result = (Input.mousePosition - _prevPos) * _sensitivity;
            else
                _result = Vector2.zero;
            
            
            _prevPos = Input.mousePosition;
        }

        private readonly float _sensitivity;
        public MouseViewPane(float sensitivity)
        {
            _sensitivity = sensitivity;
        }

        public float XAxis
        {
            get
            {
                UpdateState();
                return _result.x;
            }
        }

        public float YAxis
        {
            get
            {
                UpdateState();
                return _result.y;
            }
        }
    }

}
