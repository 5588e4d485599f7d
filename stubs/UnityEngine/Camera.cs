// Stand-in for the Unity engine's Camera (UnityEngine): renders nothing; main is the first enabled camera; points are projected with a plain perspective (60 degree field of view) onto the fixed screen.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public Matrix4x4 projectionMatrix { get; set; }

        public static Camera main
        {
            get
            {
                // Takes the first enabled camera of any tag, unlike Unity, which wants the
                // MainCamera tag.
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformDirection(position - transform.position);
            var depth = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            return new Vector3(0.5f + 0.5f * local.x / (depth * HalfWidth), 0.5f + 0.5f * local.y / (depth * HalfHeight), local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var x = (position.x / Screen.width - 0.5f) * 2f * position.z * HalfWidth;
            var y = (position.y / Screen.height - 0.5f) * 2f * position.z * HalfHeight;
            return transform.position + transform.TransformDirection(new Vector3(x, y, position.z));
        }

        /// <summary>
        /// The field of view is a fixed 60 degrees and projectionMatrix plays no part, unlike
        /// Unity, which projects with the camera's own settings.
        /// </summary>
        private float HalfHeight => (float)Math.Tan(30.0 * Math.PI / 180.0);

        private float HalfWidth => HalfHeight * Screen.width / Screen.height;

        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }
    }
}
