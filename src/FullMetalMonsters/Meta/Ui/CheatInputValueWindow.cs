/*
 * Cheat window derived from `CheatsWindow` that adds only a serialized input field reference,
 * assigned in the Unity inspector.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using UnityEngine;
using FullMetalMonsters.UI;
using UnityEngine.UI;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.Ui
{
    [Binding]
    public class CheatInputValueWindow : CheatsWindow
    {
        [SerializeField] private InputField _inputField;
    }
}
