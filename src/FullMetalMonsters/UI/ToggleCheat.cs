/*
 * A bindable view model component with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class ToggleCheat : ViewModelMonoBehaviour
    {
    }
}
