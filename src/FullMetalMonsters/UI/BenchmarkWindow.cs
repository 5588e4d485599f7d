/*
 * Bindable cheats window holding an inspector reference to a scenes dropdown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class BenchmarkWindow : CheatsWindow
    {
        [SerializeField] private Dropdown _scenesDropdown;
    }
}
