/*
 * Bindable cheat component referencing a scrollbar, a label text and a separate text for the
 * value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class ScrollValueCheat : ViewModelMonoBehaviour
    {
        [SerializeField] private Scrollbar _scrollbar;
        [SerializeField] private Text _text;
        [SerializeField] private Text _valueText;

    }
}
