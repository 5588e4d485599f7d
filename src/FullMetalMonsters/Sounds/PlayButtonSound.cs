/*
 * Plays a configured Wwise event through the scene's UiSoundsRoot whenever the Button on the same
 * object is clicked.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace FullMetalMonsters.Sounds
{
    [RequireComponent(typeof(Button))]
    public class PlayButtonSound : MonoBehaviour
    {
        public AK.Wwise.Event data = new AK.Wwise.Event();

        private UiSoundsRoot _player;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Play);
            // The root is looked up only once, here. If none exists at Awake, clicks stay silent.
            _player = FindObjectOfType<UiSoundsRoot>();
        }

        private void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveListener(Play);
        }

        private void Play()
        {
            if (_player == null)
            {
                return;
            }

            _player.Play(data, gameObject);
        }
    }
}
