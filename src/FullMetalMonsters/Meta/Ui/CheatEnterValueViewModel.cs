/*
 * Data-bound cheat view model that only exposes a serialized input field reference for entering a
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.Ui
{
    [Binding]
    public class CheatEnterValueViewModel : ViewModelMonoBehaviour, ICheatEnterValueViewModel
    {
        [SerializeField] private InputField _inputField;
    }
}
