/*
 * Wraps the attached Unity camera and reads or writes its transform rotation and position
 * directly; attaching a target has no effect.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    [RequireComponent(typeof(Camera))]
    public class FreeCamera : MonoBehaviour, ICameraController
    {
        private Camera _camera;

        void Awake()
        {
            // Cached once here; the RequireComponent attribute keeps a Camera on the same object,
            // so GetCamera has one to return.
            _camera = GetComponent<Camera>();
        }

        public void AttachTarget(ICameraTarget target)
        {
        }

        public Quaternion Rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        public Vector3 Position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Camera GetCamera()
        {
            return _camera;
        }
    }
}
