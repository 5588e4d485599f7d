/*
 * Wraps a Dropdown. Init replaces its options with the given strings and selects the first, and
 * OnSelected copies the selected option's text into SelectedItem.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace FullMetalMonsters.UI
{
    [RequireComponent(typeof(Dropdown))]
    public class DropdownVM : ViewModelMonoBehaviour
    {
        public string SelectedItem { get; set; }

        public void OnSelected(int index)
        {
            SelectedItem = GetComponent<Dropdown>().options[GetComponent<Dropdown>().value].text;
        }

        public void Init(string[] options)
        {
            // A null array throws in ToList after the old options have already been cleared.
            GetComponent<Dropdown>().ClearOptions();
            GetComponent<Dropdown>().AddOptions(options.ToList());
            GetComponent<Dropdown>().value = 0;
        }
    }
}
