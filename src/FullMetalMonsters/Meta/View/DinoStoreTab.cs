/*
 * Bindable tab toggle: On activates Select and deactivates Normal, and off does the reverse.
 */
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class DinoStoreTab : ViewModelMonoBehaviour
    {
        [Binding]
        public bool On
        {
            get => _on;
            // Both objects are set again on every assignment, even when the value does not change.
            set
            {
                _on = value;
                Normal.SetActive(!_on);
                Select.SetActive(_on);
            }
        }

        public GameObject Normal;
        public GameObject Select;

        [SerializeField]
        private bool _on;
    }
}
