/*
 * Shared root for UI sounds: Play posts the event by name through the sound manager on this root's
 * own object, which needs an AkGameObj.
 */
using FullMetalMonsters.Sounds;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Sounds
{
    [RequireComponent(typeof(AkGameObj))]
    public class UiSoundsRoot : MonoBehaviour
    {
        [Inject] private ISoundManager _soundManager;

        public void Play(AK.Wwise.Event data, GameObject o)
        {
            _soundManager.SetEvent(data.Name, gameObject);
        }
    }
}
