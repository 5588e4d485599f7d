/*
 * A camera target exposes a transform to attach to, a displacement and a velocity; IPlayerView
 * declares the same AttachTransform and Displace members.
 */
using UnityEngine;

namespace FullMetalMonsters.Core
{
    public interface ICameraTarget
    {
        Transform AttachTransform { get; }
        Vector3 Displace { get; }
        Vector3 Velocity { get; }
    }
}
