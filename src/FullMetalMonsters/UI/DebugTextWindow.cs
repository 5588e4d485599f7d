/*
 * Cheats window holding an inspector reference to a single Text component.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    public class DebugTextWindow : CheatsWindow
    {
        [SerializeField] private Text _text;
    }
}
