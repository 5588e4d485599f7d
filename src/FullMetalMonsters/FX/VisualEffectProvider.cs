/*
 * Base for effect providers; unregisters from VisualEffectManager when destroyed.
 */
using UnityEngine;

namespace FullMetalMonsters.FX
{
    public abstract class VisualEffectProvider : MonoBehaviour
    {
        public virtual void OnDestroy()
        {
            VisualEffectManager.ProviderRemoved(this);
        }
    }
}
