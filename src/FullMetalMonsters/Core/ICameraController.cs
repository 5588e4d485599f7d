/*
 * Camera control contract: attach an ICameraTarget, read or set the camera rotation and position,
 * and hand out the underlying Unity Camera.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface ICameraController
    {
        void AttachTarget(ICameraTarget target);

        Quaternion Rotation { get; set; }
        Vector3 Position { get; set; }

        Camera GetCamera();
    }
}
