/*
 * Posts events, triggers and parameter values on this object through the injected sound manager,
 * and unregisters the object from the engine on destroy. Without an injected manager, every call
 * does nothing.
 */
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Sounds
{
    public class SoundPlayer : MonoBehaviour
    {
        [Inject] private ISoundManager _soundManager;

        public void SetSoundEvent(string id)
        {
            _soundManager?.SetEvent(id, gameObject);
        }

        public void SetSoundTrigger(string id)
        {
            _soundManager?.SetTrigger(id, gameObject);
        }

        public void SetFloat(string id, float value)
        {
            _soundManager?.SetFloat(id, value, gameObject);
        }

        private void OnDestroy()
        {
            _soundManager?.Unregister(gameObject);
        }
    }
}
