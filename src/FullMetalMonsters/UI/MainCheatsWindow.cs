/*
 * Bindable main cheats window with contents and selector transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class MainCheatsWindow : CheatsWindow
    {
        [SerializeField] private Transform _contents;
        [SerializeField] private Transform _selector;

        /// <summary>
        /// The property is getter-only, so the list instance never changes; only its contents can.
        /// </summary>
        [Binding]
        public List<ButtonCheat> Selectors { get; } = new List<ButtonCheat>();
    }
}
