/*
 * Fixed camera target that reports its own transform, with zero displacement and velocity. On
 * Awake it disables any Camera on the same object.
 */
using FullMetalMonsters.Core;
using UnityEngine;

namespace FullMetalMonsters
{
    public class LocationViewPoint : MonoBehaviour, ICameraTarget
    {
        public Transform AttachTransform => gameObject == null ? null : transform;

        public Vector3 Displace => Vector3.zero;

        public Vector3 Velocity => Vector3.zero;
        
        private void Awake()
        {
            if (GetComponent<Camera>() != null)
            {
                GetComponent<Camera>().enabled = false;
            }
        }

    }
}
