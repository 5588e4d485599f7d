/*
 * Empty marker that SoundZoneTrigger looks for on colliders entering it.
 */
using UnityEngine;

namespace FullMetalMonsters.Sounds
{
    [RequireComponent(typeof(SphereCollider))]
    public class SoundZoneListener : MonoBehaviour
    {
    }
}
