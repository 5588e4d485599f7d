/*
 * Binds the header back button's label and visibility, each setter raising a change notice only
 * when the value differs, and passes the bound click on to the OnClick delegate the owner assigns.
 */
using System;
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Meta.View
{
    /// <summary>
    /// The header's back button: its label, visibility and the action a click runs.
    /// </summary>
    [Binding]
    public class HeaderBackButtonViewModel : ViewModelMonoBehaviour
    {
        private bool _isShow;
        private string _text = string.Empty;

        /// <summary>
        /// Left null, a click does nothing; assigning replaces any earlier handler rather than
        /// adding to it.
        /// </summary>
        public Action OnClick { get; set; }

        [Binding]
        public bool IsShow
        {
            get => _isShow;
            set
            {
                if (value == _isShow) return;
                _isShow = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public string Text
        {
            get => _text;
            set
            {
                if (value == _text) return;
                _text = value;
                OnPropertyChanged();
            }
        }

        [Binding]
        public void OnButtonClick()
        {
            OnClick?.Invoke();
        }
    }
}
