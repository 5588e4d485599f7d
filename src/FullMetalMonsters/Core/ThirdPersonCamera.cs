/*
 * Third-person camera that follows an ICameraTarget on every late-update tick. Awake caches the
 * Camera, resolves the Default layer mask and registers with the injected LateUpdateService, which
 * then calls DoUpdate; OnDestroy unregisters it. AttachTarget copies the target's rotation once.
 * After that only the position is driven, so later rotation comes from callers setting Rotation.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    [RequireComponent(typeof(Camera))]
    public class ThirdPersonCamera : MonoBehaviour, ICameraController, IUpdatable
    {
        [Inject]
        private LateUpdateService _updateService;
        [SerializeField]
        private float _shift = 3f;
        [SerializeField]
        private float _displ = 3f;
        [SerializeField]
        private float _height = 3f;
        [SerializeField]
        private float _velShift;
        public int UpdateQueue { get; } = 5;
        public LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }
        private ICameraTarget _target;
        private Camera _camera;
        private int _layer;

        private void Awake()
        {
            _camera = GetComponent<Camera>();
            _layer = LayerMask.GetMask("Default");
            _updateService.AddToUpdateQueue(this);
        }

        private void OnDestroy()
        {
            _updateService.RemoveFromUpdateQueue(this);
        }

        public void AttachTarget(ICameraTarget target)
        {
            _target = target;
            if (target != null && target.AttachTransform != null)
            {
                transform.rotation = target.AttachTransform.rotation;
            }
        }

        public Quaternion Rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 Position
        {
            get { return transform.position; }
            // The setter is empty because UpdateCameraTransform sets the position itself.
            set { }
        }

        public Camera GetCamera()
        {
            return _camera;
        }

        public void UpdateCameraTransform()
        {
            var direction = transform.rotation * Vector3.forward;
            var angleProjection = direction;
            angleProjection.y = 0f;

            float angle = Utils.AngleBetweenVectors(angleProjection.normalized, direction);
            if (direction.y < 0f)
                angle *= -1f;

            // With no target or no attach transform, the camera stays where it is.
            if (_target == null || _target.AttachTransform == null)
                return;

            // Builds the pivot from the target position, then adds Displace in the camera's local
            // axes, _height upward, _displ along the camera's right, and the target velocity
            // scaled by _velShift.
            transform.position = _target.AttachTransform.position;
            transform.position += transform.TransformVector(_target.Displace);
            transform.position += Vector3.up * _height;
            transform.position += transform.right * _displ;
            transform.position += _target.Velocity * _velShift;

            // Casts backward from the pivot up to _shift against Default-layer colliders. For
            // example, with _shift 3, a hit at 1.2 places the camera 0.95 behind the pivot, and no
            // hit places it the full 3 behind.
            if (Physics.Raycast(transform.position, transform.forward * -1f, out RaycastHit hit, _shift, _layer))
                transform.position += -1f * transform.forward * hit.distance + transform.forward * 0.25f;
            else
                transform.position += -1f * transform.forward * _shift;
        }

        public void DoUpdate(float delta)
        {
            UpdateCameraTransform();
        }
    }
}
