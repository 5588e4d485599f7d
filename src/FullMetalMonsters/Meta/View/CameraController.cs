/*
 * Drives the hangar camera from the zoom and rotation inputs set through Inject. Each LateUpdate
 * adds the drag to yaw, subtracts it from pitch and subtracts the zoom from distance, clamping
 * pitch and distance to their settings ranges. It then rotates this pivot and places the camera at
 * the new local z. Nothing moves until both inputs are set.
 */
using FullMetalMonsters.UI;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// Hangar camera: orbits this object's position by the drag axes and moves the camera along
    /// its local z by the pinch, both limited by the hangar control settings.
    /// </summary>
    public class CameraController : MonoBehaviour, IHangarInputConsumer
    {
        [SerializeField] private Transform _camera;

        [Inject] private HangarControlsSettings _settings;

        private IZoomInput _zoom;
        private IJoystick2Axis _rotation;
        private float _yaw;
        private float _pitch;
        private float _distance;

        public void Inject(IZoomInput zoom, IJoystick2Axis rotation)
        {
            _zoom = zoom;
            _rotation = rotation;
        }

        private void Start()
        {
            _yaw = transform.eulerAngles.y;
            // Distance starts at the camera's current local z, or at the upper distance limit when
            // no camera is assigned. Pitch starts at zero, not at the pivot's current x angle.
            _distance = _camera != null ? _camera.localPosition.z : _settings.DistanceRestriction.y;
        }

        private void LateUpdate()
        {
            if (_rotation == null || _zoom == null)
            {
                return;
            }

            // Yaw is unbounded. For example, XAxis 0.5 with FullRotateAngle 360 and
            // RotateSensitivity 1 turns the pivot 180 degrees in one frame.
            _yaw += _rotation.XAxis * _settings.FullRotateAngle * _settings.RotateSensitivity;
            _pitch = Mathf.Clamp(_pitch - _rotation.YAxis * _settings.FullPitchAngle,
                _settings.AnglesRestriction.x, _settings.AnglesRestriction.y);
            // The zoom step is scaled by the width of the distance range. For example, with limits
            // 2 and 10, Delta 0.1 and sensitivity 1, distance drops by 0.8 and is then clamped.
            _distance = Mathf.Clamp(_distance - _zoom.Delta * (_settings.DistanceRestriction.y - _settings.DistanceRestriction.x) * _settings.ZoomSensitivity,
                _settings.DistanceRestriction.x, _settings.DistanceRestriction.y);

            transform.rotation = Quaternion.Euler(_pitch, _yaw, 0f);
            if (_camera != null)
            {
                _camera.localPosition = new Vector3(0f, 0f, _distance);
            }
        }
    }
}
