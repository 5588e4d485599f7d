/*
 * Fires the enter or exit Wwise handler on this object when a collider with a SoundZoneListener on
 * itself or a parent crosses the trigger.
 */
using FullMetalMonsters.Sounds;
using UnityEngine;
using UnityEngine.Serialization;

namespace FullMetalMonsters.Sounds
{
    /// <summary>
    /// The Rigidbody lets Unity deliver trigger callbacks even when the other collider has none.
    /// </summary>
    [RequireComponent(typeof(Collider), typeof(Rigidbody))]
    public class SoundZoneTrigger : MonoBehaviour
    {
        [SerializeField] private AkUnityEventHandler _enterEvent;
        [SerializeField] private AkUnityEventHandler _exitEvent;

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.GetComponentInParent<SoundZoneListener>() != null)
            {
                _enterEvent?.HandleEvent(gameObject);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.GetComponentInParent<SoundZoneListener>() != null)
            {
                _exitEvent?.HandleEvent(gameObject);
            }
        }
    }
}
