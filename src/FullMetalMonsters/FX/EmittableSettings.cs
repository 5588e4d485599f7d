/*
 * Flag telling the emittable provider to emit with the emitter's own settings.
 */
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public class EmittableSettings : MonoBehaviour
    {
        public bool OverrideSpeed;
    }
}
