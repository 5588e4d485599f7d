/*
 * Plays one Wwise event when the object is enabled and another when it is disabled, through the
 * scene's UiSoundsRoot, which is looked up on each call.
 */
using UnityEngine;

namespace FullMetalMonsters.Sounds
{
    public class PlayEnableDisableSounds : MonoBehaviour
    {
        public AK.Wwise.Event enable = new AK.Wwise.Event();
        public AK.Wwise.Event disable = new AK.Wwise.Event();

        private void OnEnable()
        {
            FindObjectOfType<UiSoundsRoot>()?.Play(enable, gameObject);
        }

        private void OnDisable()
        {
            FindObjectOfType<UiSoundsRoot>()?.Play(disable, gameObject);
        }
    }
}
