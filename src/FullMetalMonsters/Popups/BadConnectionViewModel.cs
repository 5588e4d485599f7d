/*
 * Holds one bindable visibility flag and raises a change notification only when its value actually
 * changes.
 */
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
    [Binding]
    public class BadConnectionViewModel: ViewModelMonoBehaviour, IBadConnectionPopup
    {
        private bool _isVisible;

        [Binding]
        public bool IsVisible {
            get { return _isVisible; }
            set {
                // Returning early on an equal value keeps bound views from refreshing for no
                // change.
                if (value == _isVisible) return;
                _isVisible = value;
                OnPropertyChanged("IsVisible");
            }
        }
    }
}
