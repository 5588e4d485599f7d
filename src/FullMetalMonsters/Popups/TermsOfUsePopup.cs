using System;
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
    /// <summary>
    /// First-launch terms of use: the buttons only raise the events, the loader decides what
    /// accepting or declining means.
    /// </summary>
    [Binding]
    public class TermsOfUsePopup : ViewModelMonoBehaviour
    {
        public event Action OnOkPressed;
        public event Action OnCancelPressed;

        [Binding]
        public void Ok()
        {
            OnOkPressed?.Invoke();
        }

        [Binding]
        public void Cancel()
        {
            OnCancelPressed?.Invoke();
        }
    }
}
