/*
 * Base view model component for cheat windows. It defines the window kinds and holds an
 * attachments root and a title text. Subclasses share its OnUpdate event, which takes no
 * arguments.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityWeld.Binding;
// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.UI
{
    public class CheatsWindow : ViewModelMonoBehaviour
    {
        public enum WindowType
        {
            Main,
            Logs,
            Analytics,
            Benchmarks,
            Configs,
            Other
        }

        //-----------------------------------------------------------------------------------
        // Private Members section
        //-----------------------------------------------------------------------------------
        [SerializeField] private Transform _attachmentsRoot;

        public Text TitleTextComponent;

        /// <summary>
        /// Subscribers added with += stay referenced by the window until they are removed with -=.
        /// </summary>
        public event Action OnUpdate;
    }
}
